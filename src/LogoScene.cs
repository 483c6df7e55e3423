/*
 * Picks the UI language from the device language, initialises the data managers one frame apart,
 * then starts the ad library in the same language. When the library reports back, a failed init or
 * a newer published version shows a popup whose button either opens a link or quits, depending on
 * type. Otherwise the logo animation plays and the scene is replaced by the main or permission
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;
using Day7AdPlugin;
public class LogoScene : BCScene {

	public GameObject mPopup;
	public Animation mAni;
	public UILabel Label_mes;

	int type;
	void OnEnable() {
		Day7ADLib.InitAdComplete += initAdComplete;
	}

	void OnDisable() {
		Day7ADLib.InitAdComplete -= initAdComplete;
	}

	IEnumerator Start () {
		// Only traditional Chinese and Korean get their own language; every other device language,
		// including simplified Chinese, falls back to English.
		switch(Application.systemLanguage) {
			case SystemLanguage.ChineseTraditional:
				Localization.language = "TW";
				BaseScene.LANGUAGE_TYPE = "TW";
				break;
			case SystemLanguage.Korean:
				Localization.language = "KR";
				BaseScene.LANGUAGE_TYPE = "KR";
				break;
			default:
			{
				Localization.language = "EN";
				BaseScene.LANGUAGE_TYPE = "EN";
				break;
			}
		
		}
		Debug.Log(BaseScene.LANGUAGE_TYPE);

		GetXmlData.Instance.Init();
		yield return new WaitForEndOfFrame();
		GameDBInfoManager.Instance.Init();
		yield return new WaitForEndOfFrame();
		GameDBDataManager.Instance.Init();

		yield return new WaitForEndOfFrame();

		if(BaseScene.LANGUAGE_TYPE == "TW")
			Day7ADLib.Instance.Init(Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), SystemLanguage.ChineseTraditional);
		else if(BaseScene.LANGUAGE_TYPE == "KR")
			Day7ADLib.Instance.Init(Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), SystemLanguage.Korean);
		else
			Day7ADLib.Instance.Init(Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), SystemLanguage.English);
	}
	void initAdComplete(bool flag){
		if(flag)
		{
			System.Version lastVersion = new System.Version(Application.version);
			System.Version newVersion = new System.Version(Day7ADLib.Instance.getAppVersion());

			// System.Version compares each component as a number, so "1.10" counts as newer than
			// "1.2".
			if(newVersion > lastVersion){
				type = 0;
				Label_mes.text = Localization.Get("Text_1_54");
				mPopup.SetActive(true);
				mPopup.GetComponent<Animation>().Play("PopAni");
			}else{
				StartCoroutine(AniStart());
			}
		}else{
			type = 1;
			Label_mes.text = Localization.Get("Text_1_46");
			mPopup.SetActive(true);
			mPopup.GetComponent<Animation>().Play("PopAni");
		}
	}
	IEnumerator AniStart() {
		
		mAni.Play("LogoAni");

		yield return new WaitForSeconds(2f);
		// Without the permission, the permission scene comes first; it later replaces itself with
		// the main scene.
		if(AndroidInterface.checkPermission()) {
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "MainScene");
		}else{
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "PermissionScene");
		}
	}

	public void OnClick()
	{
		// type 0 is the update popup and type 1 the init-failure popup.
		if(type == 0)
			Application.OpenURL("http://bit.ly/2vvsQ1Y");
		else
			Application.Quit();
	}
}
