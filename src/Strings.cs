/*
 * Gathers shared constants: format templates for assets and files, asset bundle names, scene names
 * and message keys. The templates carry {0} or {1} placeholders for callers to fill in. Several
 * fields are static rather than const, so they stay writable at run time.
 */
using UnityEngine;

public class Strings
{
    public const string ASEET_URL = "assetbundle.studio.example/GameTitle/Android/{0}";
    public static string INFO_TABLE_NAME = "Info_{0}";
    public static string PREFAB_CHAR_NAME = "Prefab/Character/Prefab{0}";
    /// <summary>
    /// Two placeholders: {0} becomes the part before the slash and {1} the capture number, so "dir"
    /// and 3 give "dir/capture3.png".
    /// </summary>
    public static string ALBUM_SAVE_PATH = "{0}/capture{1}.png";
    /// <summary>
    /// Seventeen bundle file names; an index into this array picks by this order.
    /// </summary>
    public static string[] AssetFileName_KR = new string[]
    {
        "BG.assetBundle",
        "RentalShop.assetBundle",
        "iljin2.assetBundle",
        "University.assetBundle",
        "Physical.assetBundle",
        "Cheonghak.assetBundle",
        "Voice.assetBundle",
        "Deoksoon.assetBundle",
        "CompanyLove.assetBundle",
        "BrotherFriend.assetBundle",
        "LoveSuccessPackage.assetBundle",
        "SideEffect.assetBundle",
        "Detective.assetBundle",
        "SafeReturn.assetBundle",
        "GirlFeeling.assetBundle",
        "UnderCover.assetBundle",
        "MemoryTalk.assetBundle"
    };

    public const string OPEN_URL = "http://link.studio.example/store";
    public const string LOGO_SCEME = "LogoScene";
    public const string GAME_SCENE = "GameScene";
    public const string PERMISSION_SCENE = "PermissionScene";
    public const string SAVE_SCENE = "SaveScene";
    public const string STORY_SCENE = "StoryScene";
    public const string MAIN_SCENE = "MainScene";

    /// <summary>
    /// The keys are plain strings, so a sender and a receiver must use the exact same text. Casing
    /// differs between keys, as in "Album_number" and "card_number".
    /// </summary>
    public const string MESSAGE_CARD_NUMBER = "card_number";
    public const string MESSAGE_ALBUM_NUMBER = "Album_number";
    public const string MESSAGE_ITEM_NUMBER = "Item_number";
    public const string MESSAGE_BG_NUMBER = "BGnumber";
    public const string MESSAGE_CHARACTER_NUMBER = "character_number";
    public const string MESSAGE_MES_ON = "message_in";
    public const string MESSAGE_MES_OFF = "message_out";
    public const string MESSAGE_TOST = "tost_mes";
    public const string MESSAGE_NAME_CHANGE = "name_change";
    public const string MESSAGE_STYLE_DEL = "style_delete";
    public const string MESSAGE_ALBUM_POPUP = "album_popup";
    public const string MESSAGE_RESOURCE = "resource";
}
