/*
 * Holds the serialized settings shared by the Android and iOS assets: a toggle and keys for each
 * offerwall network, the video ad key, and URL schemes. The string fields start with placeholder
 * text until they are edited in the asset.
 */
using UnityEngine;

// Seetings 부모클래스
public class Day7SDKDataSettings : ScriptableObject
{
    public bool OfferwallsAdGroup = true;
    public bool OfferwallsAPI = true;
    public bool OfferwallTnkAPI = false;
    public string OfferwallTnkKey = "Tnk App ID를 입력하세요.";
    public bool OfferwallAdpopcornAPI = false;
    public bool OfferwallAdpopcornLiveOps = false;
    public bool OfferwallAdpopcornNotiPopup = false;
    public string OfferwallAdpopcornAppKey = "Igaworks App Key를 입력하세요.";
    public string OfferwallAdpopcornHashKey = "Igaworks Hash Key를 입력하세요.";
    public string OfferwallAdpopcornNotiPopupKey = "Igaworks 공지 팝업 Key를 입력하세요.";
    public bool OfferwallNasAPI = false;
    public string OfferwallNasAppKey = "Nas App Key를 입력하세요.";
    public string OfferwallNasItemId = "Nas ItemId를 입력하세요.";
    public bool OfferwallTapjoyAPI = false;
    public string OfferwallTapjoyPlacementName = "offerwall_unit";

    public bool VideoAdGroup = true;
    public bool VideoAdAPI = false;
    public string VideoAdKey = "애드몹 광고 Key를 입력하세요.";

    public bool URLSchemesGroup = true;
    public string URLSchemes = "URLSchemes를 입력하세요.";

    /// <summary>
    /// Unity does not serialize static fields, so these names are the same for both platform assets
    /// and cannot be edited in the Inspector.
    /// </summary>
    public static string DEFINE_TNK = "Tnk";
    public static string DEFINE_ADPOPCORN = "Adpopcorn";
    public static string DEFINE_NAS = "Nas";
    public static string DEFINE_TAPJOY = "Tapjoy";
    public static string DEFINE_VIDEOAD = "VideoAd";
}
