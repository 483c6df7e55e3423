/*
 * Plays a dialogue story for the character key stored in the CHARACTER_NUM preference. Awake
 * starts StoryInit, which loads the "<key>_Story" entries through GetXmlData, places the man
 * sprite and the instantiated girl prefab using the first entry's sizes and positions, sets the
 * banner images from the "<key>.assetBundle" bundle, and then shows the first entry. Each tap on
 * the message box advances mNextIndex and StoryNext displays that entry. Entries with Ani "1" only
 * start a fade animation; AnimationEnd moves on to the next entry and BgChange swaps the
 * background. mClick blocks taps while an entry is being shown and stays false after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;

public class StoryScene : BCScene
{
    public Animation mAlpha;
    public Animation mBannerAni;

    public UILabel Label_name;
    public UILabel Label_mes;

    public UI2DSprite BG;
    public UI2DSprite mBanner;
    public UI2DSprite mBannerTitle;

    public GameObject mCharacter;
    public UI2DSprite mCharacterMan;
    public Animation mIconAni;

    GameObject mCharacterGirl;

    /// <summary>
    /// Index of the current entry in mStoryData; starts at 0.
    /// </summary>
    int mNextIndex;

    string mBgName = string.Empty;

    /// <summary>
    /// True only when a tap may advance the story.
    /// </summary>
    bool mClick = true;

    string mUrl = string.Empty;

    private void Awake()
    {
        StartCoroutine(StoryInit());
    }

    public void OnClick(GameObject _button)
    {
        if (_button.name.Equals("btn_end"))
        {
            AdMobManager.Instance.SetData("CharChoice", true);
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, "GameScene");
        }
        else if (_button.name.Equals("btn_url"))
        {
            //웹페이지 연결
            Application.OpenURL(Prefs.GetString(Prefs.URL_LINK, string.Empty)); 
        }


        else if (_button.name.Equals("mesBox"))
        {
            if (mClick == false)
            {
                return;
            }

            mClick = false;
            // mClick is cleared first so repeated taps cannot skip entries before StoryNext
            // finishes.
            mNextIndex++;
            StartCoroutine(StoryNext());
            mIconAni.Play("NextIconAni");
        }
    }

    IEnumerator StoryInit()
    {
        // The character key names the story, the man sprite, the girl prefab and the asset bundle.
        string name = Prefs.GetString(Prefs.CHARACTER_NUM, string.Empty);
        GetXmlData.Instance.StoryInit(string.Format("{0}_Story", name));

        mCharacterMan.sprite2D = Resources.Load(string.Format("AssetsBundle/ManChar/{0}_b", name), typeof(Sprite)) as Sprite;
        mCharacterMan.MakePixelPerfect();

        // Sizes and positions are stored as strings in the first story entry and parsed with
        // float.Parse.
        mCharacterMan.transform.localScale = new Vector2(float.Parse(GetXmlData.Instance.mStoryData[0].ManSize), float.Parse(GetXmlData.Instance.mStoryData[0].ManSize));
        mCharacterMan.transform.localPosition = new Vector2(0, float.Parse(GetXmlData.Instance.mStoryData[0].ManPosition));

        GameObject prefabCharacter = Resources.Load(string.Format("Prefab/Character/Prefab{0}", name)) as GameObject;
        mCharacterGirl = Instantiate(prefabCharacter);
        Transform rectTransform = mCharacterGirl.GetComponent<Transform>();
        rectTransform.SetParent(mCharacter.transform);

        // GirlPosition is an "x,y" pair split on the comma.
        string[] girlPos = GetXmlData.Instance.mStoryData[0].GirlPosition.Split(','); 
        rectTransform.localPosition = new Vector2(float.Parse(girlPos[0]), float.Parse(girlPos[1]));
        rectTransform.localScale = new Vector2(float.Parse(GetXmlData.Instance.mStoryData[0].GirlSize), float.Parse(GetXmlData.Instance.mStoryData[0].GirlSize));

        mCharacterGirl.GetComponent<PreCharacter>().StyleSetting(null, name);

        //배너
        string bannerName = string.Format("{0}_Banner", name);
        string bannerTitle = string.Empty;
        // KR uses "<key>_title"; other languages append the code, so EN gives "<key>_title_EN".
        if(BaseScene.LANGUAGE_TYPE == "KR")
        {
            bannerTitle = string.Format("{0}_title", name);
        }
        else
        {
            bannerTitle = string.Format("{0}_title_{1}", name, BaseScene.LANGUAGE_TYPE);
        }

        string bundleName = string.Format("{0}.assetBundle", name);
        mBanner.sprite2D = AssetBundleManager.Instance.getObject(bundleName, bannerName, typeof(Sprite)) as Sprite;
        mBannerTitle.sprite2D = AssetBundleManager.Instance.getObject(bundleName, bannerTitle, typeof(Sprite)) as Sprite;
        mBannerTitle.MakePixelPerfect();
        yield return new WaitForSeconds(0.1f);

        StartCoroutine(StoryNext());
    }

    IEnumerator StoryNext()
    {
        //전부 뛰어넘는 에니메이션 트리거 
        if (GetXmlData.Instance.mStoryData[mNextIndex].Ani == "1")
        {
            mBgName = GetXmlData.Instance.mStoryData[mNextIndex].bg;
            mAlpha.Play("StoryAlphaAni");
        }
        else
        {
            // The background is reloaded only when its name differs from the one currently shown.
            if (GetXmlData.Instance.mStoryData[mNextIndex].bg != mBgName)
            {
                mBgName = GetXmlData.Instance.mStoryData[mNextIndex].bg;
                BG.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", mBgName, typeof(Sprite)) as Sprite;
            }

            mCharacter.SetActive(true);
            Label_name.text = setName(GetXmlData.Instance.mStoryData[mNextIndex].Name);
            Label_mes.text = setName(GetXmlData.Instance.mStoryData[mNextIndex].message);

            //캐릭터 변환
            if (GetXmlData.Instance.mStoryData[mNextIndex].type == "1")
            {
                mCharacterGirl.SetActive(true);
                mCharacterMan.gameObject.SetActive(false);
            }
            else
            {
                mCharacterGirl.SetActive(false);
                mCharacterMan.gameObject.SetActive(true);
            }

            // On the last entry the banner animation plays, and the check below leaves mClick
            // false so no further taps advance.
            if (GetXmlData.Instance.mStoryData.Count - 1 <= mNextIndex)
            {
                mBannerAni.Play("BannerAni");
            }

            // Taps are accepted again 0.3 seconds after an entry appears, unless it was the last
            // one.
            yield return new WaitForSeconds(0.3f);
            if (GetXmlData.Instance.mStoryData.Count - 1 > mNextIndex)
            {
                mClick = true;
            }
        }

    }

    //Data 수정
    public string setName(string mes)
    {
        string change = string.Empty;

        // "@" is replaced with the full name, written "first second" in EN and joined without a
        // space otherwise; a message containing "@" does not have "#" replaced.
        if (mes.Contains("@"))
        {
            string name = string.Empty;
            //첫번째가 뒤에 넘어가기.
            if (BaseScene.LANGUAGE_TYPE == "EN")
            {
                name = string.Format("{0} {1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty), Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
            }
            else
            {
                name = string.Format("{0}{1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty), Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
            }

            change = mes.Replace("@", name);
        }
        //첫번째가 먼저 넘어가기
        else if(BaseScene.LANGUAGE_TYPE == "EN")
        {
            // Without "@", "#" becomes the first name in EN and the second name in other
            // languages.
            change = mes.Replace("#", Prefs.GetString(Prefs.FIRST_NAME, string.Empty));
        }
        else
        {
            change = mes.Replace("#", Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
        }

        return change;
    }

    //에니메이션으로 배경변경
    public void BgChange()
    {
        Label_name.text = string.Empty;
        Label_mes.text = string.Empty;
        mCharacterGirl.SetActive(false);
        mCharacterMan.gameObject.SetActive(false);
        // Uses the background name recorded by the Ani "1" branch of StoryNext.
        BG.sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", mBgName, typeof(Sprite)) as Sprite;

    }


    //에니메이션 끝
    public void AnimationEnd()
    {
        // Advances past the animation entry, which never re-enabled mClick, to the next one.
        mNextIndex++;
        StartCoroutine(StoryNext());
    }

    //뒤로가기
    public override void BackPressed()
    {
        base.BackPressed();
    }
}
