/*
 * Drives a character selection screen made of three parts: a list view of cards built from
 * GetXmlData's character list, a detail area of banners, labels and link buttons, and a pooled
 * character object shown under obCharacter. Start restores the saved selection from Prefs, wires
 * the list callbacks and fills the details. Later selections arrive as card_number messages and
 * change mIndex, which every other method reads. mClick blocks new selections while
 * CharacterSetting and its CharacterInit coroutine run. mDecorateStart blocks repeats of
 * DecorateStart until CatagorySetting hands the chosen character to Decorate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Day7SDK;

public class CharacterChoice : MonoBehaviour
{
    public CUIListView mListView;
    public Decorate mDecorate;
    public GameObject obCharacter;
    public UI2DSprite mBanner1;
    public UI2DSprite mBannerTitle1;
    public UI2DSprite mBanner2;
    public UI2DSprite mBannerTitle2;
    public UI2DSprite spBG;
    public UI2DSprite spBG_back;

    public GameObject btn_GameURL1;
    public GameObject btn_GameURL2;

    public UILabel Label_Name;
    public UILabel Label_Age;
    public UILabel Label_Ex;
    public UILabel Label_btn;

    public UIButton btn_decorateStart;

    public Animation mAnimation;
    public Animation mCharChangAni;
    /// <summary>
    /// Index into GetXmlData.Instance.mCharacterListData of the selected entry. It stays 0 when
    /// Start finds no entry matching the saved key.
    /// </summary>
    private int mIndex;

    /// <summary>
    /// Key of the character object currently parented under obCharacter. It is empty until the
    /// first CharacterInit, so the first call has nothing to push back to the pool.
    /// </summary>
    private string strName = string.Empty;
    private string mUrl;

    /// <summary>
    /// Character objects popped from mCharacterManager's pool, keyed by character key, so
    /// CharacterInit can return the previous one before showing the next.
    /// </summary>
    public Dictionary<string, GameObject> mCharacterObj = new Dictionary<string, GameObject>();

    /// <summary>
    /// Sprite names set by CharacterSetting and reused by DecorateStart for the second banner pair,
    /// so the two pairs show the same entry.
    /// </summary>
    private string mBannerName = string.Empty;
    private string mBannerNameTitle = string.Empty;

    /// <summary>
    /// False while a selection is being applied. CharacterSetting clears it, and the end of
    /// CharacterInit or ChangeAniEnd sets it back.
    /// </summary>
    private bool mClick = true;
    /// <summary>
    /// False from DecorateStart until CatagorySetting. While it is false, card_number messages and
    /// the decorate button are ignored.
    /// </summary>
    private bool mDecorateStart = true;

    public CharacterManager mCharacterManager;

    private void OnEnable()
    {
        // Listeners are added on enable and removed in OnDisable, so messages reach only an active
        // instance.
        com.ootii.Messages.MessageDispatcher.AddListener("card_number", OnCardChoice, true);
        com.ootii.Messages.MessageDispatcher.AddListener("name_change", GetName, true);
    }

    private void OnDisable()
    {
        com.ootii.Messages.MessageDispatcher.RemoveListener("card_number", OnCardChoice);
        com.ootii.Messages.MessageDispatcher.RemoveListener("name_change", GetName);
    }

    IEnumerator Start()
    {
        // Falls back to the first entry's key when nothing is saved. The loop then maps the key to
        // its index, and if keys repeat the last match wins.
        string AppName = Prefs.GetString(Prefs.CHARACTER_NUM, GetXmlData.Instance.mCharacterListData[0].Key);

        for (int i = 0; i < GetXmlData.Instance.mCharacterListData.Count; i++)
        {
            if (AppName == GetXmlData.Instance.mCharacterListData[i].Key)
            {
                mIndex = i;
            }
        }

        yield return new WaitForEndOfFrame();

        BgBack();

        // The callbacks are assigned before Init. OnGetItemCount supplies the card count and
        // OnUpdateItem fills each card from the character list.
        mListView.OnUpdateItem = OnUpdateItem;
        mListView.OnGetItemCount = OnGetItemCount;
        mListView.Init();

        CharacterSetting();

        mListView.SetFocus(mIndex);

        // When AdMobManager reports true for "CharChoice", the decorate sequence starts at once
        // without a button press.
        if (AdMobManager.Instance.GetData("CharChoice"))
        {
            StartCoroutine(DecorateStart());
        }

        // Passing null works because GetName never reads its message argument.
        GetName(null);
    }

    /// <summary>
    /// Builds the display name from the saved first and second names. With LANGUAGE_TYPE "EN",
    /// first name A and second name B give "A B"; in any other language they give "AB". This also
    /// runs on each name_change message.
    /// </summary>
    public void GetName(com.ootii.Messages.IMessage rMessage)
    {
        string sName = string.Empty;

        if (BaseScene.LANGUAGE_TYPE == "EN")
        {
            sName = string.Format("{0} {1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty), Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
        }
        else
        {
            sName = string.Format("{0}{1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty), Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
        }
        
        Label_Name.text = sName;
    }

    /// <summary>
    /// List view callback. It fills the card at index with that entry's ImageNameCard and checks it
    /// only when index equals mIndex, so a Refresh after a selection change unchecks the old card.
    /// </summary>
    public void OnUpdateItem(int index, GameObject go)
    {
        PreChiceCard card = go.GetComponent<PreChiceCard>();

        string cardName = GetXmlData.Instance.mCharacterListData[index].ImageNameCard;

        card.CardSetting(index, cardName);

        if (mIndex == index)
        {
            card.OnChoiceCheck(true);
        }
        else
        {
            card.OnChoiceCheck(false);
        }
    }

    public int OnGetItemCount()
    {
        return GetXmlData.Instance.mCharacterListData.Count;
    }

    /// <summary>
    /// Handles a card_number message whose Data must be a boxed int index. It is ignored while a
    /// selection is still being applied, while a decorate sequence is pending, or when the same
    /// card is chosen again.
    /// </summary>
    public void OnCardChoice(com.ootii.Messages.IMessage rMessage)
    {
        if (!mClick || !mDecorateStart)
            return;

        int index = (int)rMessage.Data;

        if (mIndex != index)
        {
            mIndex = index;

            mListView.SetFocus(mIndex);
            // Redraws the items through OnUpdateItem so the check mark moves to the new card.
            mListView.Refresh(false);

            mCharChangAni.Play("CharacterChangeAni");

            CharacterSetting();
        }
    }

    public void ChangeAniEnd()
    {
        mClick = true;
    }

    /// <summary>
    /// Applies the selected entry to the detail area, saves its key to Prefs, then starts
    /// CharacterInit. It returns at once if a previous apply is still running, and mClick stays
    /// false until CharacterInit finishes.
    /// </summary>
    public void CharacterSetting()
    {
        if (!mClick)
            return;

        mClick = false;

        string key = GetXmlData.Instance.mCharacterListData[mIndex].Key;

        // Title sprite name for a key K: K_title for KR, and K_title_EN for EN.
        if (BaseScene.LANGUAGE_TYPE == "KR")
        {
            mBannerNameTitle = string.Format("{0}_title", key);
        }
        else
        {
            mBannerNameTitle = string.Format("{0}_title_{1}", key, BaseScene.LANGUAGE_TYPE);
        }


        // Open is compared as the string "true". Entries that are not open get the fallback banner
        // from Resources and no title sprite.
        if (GetXmlData.Instance.mCharacterListData[mIndex].Open == "true")
        {
            // Both sprites come from a bundle named after the key, e.g. K.assetBundle holding
            // K_Banner.
            string bundle = string.Format("{0}.assetBundle", key);
            mBannerName = string.Format("{0}_Banner", key);

            mBanner1.sprite2D = AssetBundleManager.Instance.getObject(bundle, mBannerName, typeof(Sprite)) as Sprite;
            mBannerTitle1.sprite2D = AssetBundleManager.Instance.getObject(bundle, mBannerNameTitle, typeof(Sprite)) as Sprite;
        }
        else
        {
            mBanner1.sprite2D = Resources.Load("AssetsBundle/Banner/event_p5_00", typeof(Sprite)) as Sprite;
            mBannerTitle1.sprite2D = null;
        }

        // Resizes the title widget to its sprite's native size.
        mBannerTitle1.MakePixelPerfect();



        Label_Age.text = GetXmlData.Instance.mCharacterListData[mIndex].Age;
        Label_Ex.text = GetXmlData.Instance.mCharacterListData[mIndex].Explanation;
        mUrl = GetXmlData.Instance.mCharacterListData[mIndex].UrlAOS;
        Label_btn.text = Localization.Get("Text_1_7", true);

        // The link buttons show only for open entries, the same check OnClick makes before opening
        // mUrl.
        if (GetXmlData.Instance.mCharacterListData[mIndex].Open.Equals("true"))
        {
            btn_GameURL1.SetActive(true);
            btn_GameURL2.SetActive(true);
        }
        else
        {
            btn_GameURL1.SetActive(false);
            btn_GameURL2.SetActive(false);
        }


        // Saving the key here is what lets Start restore mIndex on the next visit.
        Prefs.SetString(Prefs.CHARACTER_NUM, GetXmlData.Instance.mCharacterListData[mIndex].Key);

        StartCoroutine(CharacterInit());
    }

    /// <summary>
    /// Swaps the displayed character. It returns the previous object to the pool and sets the
    /// background, then waits 0.1 s. It then pops the new character, parents it under obCharacter
    /// at the origin with unit scale and applies its style. After another 0.2 s it refreshes the
    /// back background and re-enables mClick.
    /// </summary>
    IEnumerator CharacterInit()
    {
        GetXmlData.CharacterData characterData = GetXmlData.Instance.mCharacterListData[mIndex];

        // On the first run strName is empty, so nothing is pushed back.
        if (mCharacterObj.ContainsKey(strName))
        {
            mCharacterManager.PushToPool(strName, mCharacterObj[strName]);
            mCharacterObj.Remove(strName);
        }

        // The background name is saved per character under BG_<key> and defaults to bg_1. BgBack
        // reads the same key for spBG_back.
        string bg = Prefs.GetString(string.Format("BG_{0}", characterData.Key), "bg_1");

        spBG.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", bg, typeof(Sprite)) as Sprite;

        yield return new WaitForSeconds(0.1f);

        // strName changes only after the push above, so the old object is returned under its own
        // key.
        strName = characterData.Key;

        mCharacterManager.CharacterInit(strName);

        var character = mCharacterManager.PopFromPool(strName, null);

        var rectTransform = character.GetComponent<Transform>();
        rectTransform.SetParent(obCharacter.transform);
        rectTransform.localPosition = new Vector3(0, 0, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);

        character.SetActive(true);

        // Guarded so a key that is already present does not make Dictionary.Add throw.
        if (!mCharacterObj.ContainsKey(strName))
        {
            mCharacterObj.Add(strName, character);
        }
        // Kept so CatagorySetting can pass the shown character to Decorate.
        mPreCharacter = character.GetComponent<PreCharacter>();
        mPreCharacter.StyleSetting(characterData, null);

        yield return new WaitForSeconds(0.2f);

        BgBack();

        mClick = true;
    }

    private PreCharacter mPreCharacter;

    /// <summary>
    /// Dispatches by the clicked object's name. The button sound plays after every branch,
    /// including unmatched names, except when an ignored decorate click returns early.
    /// </summary>
    public void OnClick(GameObject _button)
    {
        if(_button.name.Equals("btn_home"))
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "MainScene", null);
        }
        else if(_button.name.Equals("btn_GameURL"))
        {
            if (GetXmlData.Instance.mCharacterListData[mIndex].Open == "true")
            {
                // Opens the UrlAOS that CharacterSetting stored for the selected entry.
                Application.OpenURL(mUrl);    
            }                    
        }
        else if(_button.name.Equals("btn_decorateStart"))
        {
            if (!mDecorateStart)
                return;

            StartCoroutine(DecorateStart());
        }

        SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
    }

    /// <summary>
    /// Fills the second banner pair the same way CharacterSetting fills the first and saves the
    /// entry's UrlAOS to Prefs. It plays InGameAni_CharChoic after 0.1 s and requests the middle ad
    /// 0.6 s later. mDecorateStart stays false until CatagorySetting.
    /// </summary>
    IEnumerator DecorateStart()
    {
        mDecorateStart = false;

        if (GetXmlData.Instance.mCharacterListData[mIndex].Open == "true")
        {
            string key = GetXmlData.Instance.mCharacterListData[mIndex].Key;
            string bundle = string.Format("{0}.assetBundle", key);

            mBanner2.sprite2D = AssetBundleManager.Instance.getObject(bundle, mBannerName, typeof(Sprite)) as Sprite;
            mBannerTitle2.sprite2D = AssetBundleManager.Instance.getObject(bundle, mBannerNameTitle, typeof(Sprite)) as Sprite;
        }
        else
        {
            mBanner2.sprite2D = Resources.Load("AssetsBundle/Banner/event_p5_00", typeof(Sprite)) as Sprite;
            mBannerTitle2.sprite2D = null;
        }

        mBannerTitle2.MakePixelPerfect();


        Prefs.SetString(Prefs.URL_LINK, GetXmlData.Instance.mCharacterListData[mIndex].UrlAOS);

        yield return new WaitForSeconds(0.1f);

        mAnimation.Play("InGameAni_CharChoic");

        yield return new WaitForSeconds(0.6f);

        AdMobManager.Instance.MiddleAd();
    }

    /// <summary>
    /// Re-enables selection and the decorate button, then hands the current PreCharacter and entry
    /// to Decorate.CatagoryList.
    /// </summary>
    public void CatagorySetting()
    {
        mDecorateStart = true;

        mDecorate.CatagoryList(mPreCharacter, GetXmlData.Instance.mCharacterListData[mIndex]);
    }

    /// <summary>
    /// Sets the back background sprite from the same BG_&lt;key&gt; preference CharacterInit uses.
    /// It is called in Start and again at the end of each CharacterInit.
    /// </summary>
    public void BgBack()
    {
        GetXmlData.CharacterData characterData = GetXmlData.Instance.mCharacterListData[mIndex];

        string bg = Prefs.GetString(string.Format("BG_{0}", characterData.Key), "bg_1");

        spBG_back.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", bg, typeof(Sprite)) as Sprite;
    }
}
