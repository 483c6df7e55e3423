/*
 * Runs the play screen: starting it marks the session as having reached the game and shows a
 * banner ad. Clicks are routed by GameObject name to the setting layer, the delete layer or a
 * share flow. Sharing rebuilds the current character on mSreenBg, captures a texture, posts it
 * with localized text and then clears the copy. isClick blocks another share until the coroutine
 * ends or the post callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class GameScene : BCScene {

	public BCLayer mPopSetting;
	public BCLayer mPopDelete;
	public GameObject mSreenBg;

    public GameObject obScreen;
    public screenShot  mScreenshot;
	bool isClick = true;

	void Start () {
		BaseScene.isStart = true;
		Day7ADLib.Instance.isDown = false;
		AdMobManager.Instance.ShowBannerAd();
	}

	public override void BackPressed() {
		base.BackPressed();
	}

	void OnEnable() {
		TwitterManager.Instance.OnTwitterPostSuccess += TwitterShareSuccess;
	}

	void OnDisable() {
		TwitterManager.Instance.OnTwitterPostSuccess -= TwitterShareSuccess;
	}

	public void OnClick(GameObject _button) {
		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect,"Se_Button");
		if(_button.name.Equals("btn_setting")) {
			AddWaitLayer(mPopSetting);
		}
		else if(_button.name.Equals("btn_delete")) {
			AddWaitLayer(mPopDelete);
		}
		else if(_button.name.Equals("btn_Share")) {
			if(!isClick)
				return;

			isClick = false;
			StartCoroutine(ScreenShotSetting());
		}
	}

	IEnumerator ScreenShotSetting() {
		string charKey = Prefs.GetString(Prefs.CHARACTER_NUM, string.Empty);
		int charNum = 0;
		// Finds the index of the saved character key. If nothing matches, charNum stays 0; with
		// duplicate keys, the last match wins.
		for(int i = 0; i<GetXmlData.Instance.mCharacterListData.Count; i++) {
			if(charKey == GetXmlData.Instance.mCharacterListData[i].Key)
				charNum = i;
		}
		

		yield return new WaitForEndOfFrame();

		string bg = Prefs.GetString(string.Format("BG_{0}", charKey),"bg_1");
		mSreenBg.GetComponent<UI2DSprite>().sprite2D = AssetBundleManager.Instance.getObject("BG.assetBundle", 
			bg, typeof(Sprite)) as Sprite;

		// Clears any copy left from an earlier share before a new one is instantiated under
		// mSreenBg.
		OnCharacterDelete();
		yield return new WaitForEndOfFrame();

		string loadName = string.Format("Prefab/Character/Prefab{0}", charKey);
		GameObject prefabCharacter = Resources.Load(loadName) as GameObject;
		GameObject character = GameObject.Instantiate(prefabCharacter);
		Transform rectTransform = character.GetComponent<Transform>();
		rectTransform.SetParent(mSreenBg.transform);
		rectTransform.localPosition = new Vector3(0, 0, 0);
		rectTransform.localScale = new Vector3(1f, 1f, 1f);
		character.GetComponent<PreCharacter>().StyleSetting(null, charKey);
		character.GetComponent<PreCharacter>().CharacterPos(GetXmlData.Instance.mCharacterListData[charNum]);
		character.SetActive(true);

		// Waits a frame so the new character is laid out before the capture.
		yield return new WaitForEndOfFrame();

		Texture2D texture = mScreenshot.takeScreenShotTexture();

		TwitterManager.Instance.TwitterPostSend(Localization.Get("Text_1_45"), texture);

		yield return new WaitForSeconds(0.1f);

		OnCharacterDelete();
		isClick = true;
	}

	public void OnCharacterDelete() {
		// Destroy is deferred until the end of the frame, so childCount and the child indices stay
		// stable while this loop runs.
		for(int i = 0; i< mSreenBg.transform.childCount; i++){
			GameObject charc = mSreenBg.transform.GetChild(i).gameObject;
			Destroy(charc);
		}
	}


	public void TwitterShareSuccess(bool success) {
		isClick = true;
		if(success)
			MessageDispatcher.SendMessageData("tost_mes", Localization.Get("Text_1_47"));
		
		OnCharacterDelete();
	}
}
