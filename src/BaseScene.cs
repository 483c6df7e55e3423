/*
 * Sets frame rate and input options on wake, then at start deletes up to three leftover expansion
 * files, loads XML data and pushes the logo scene. While enabled, it shows a transition overlay
 * around scene changes and plays a toast for each "tost_mes" message, whose Data must be a string.
 * The static fields are shared across scenes: LANGUAGE_TYPE is set by the logo scene and isStart
 * by the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class BaseScene : BCScene {

	public static int MID_COUNT;
	public static bool TEST;

	public GameObject mChangeBG;
	public Animation mChangeAni;

	public Animation mTostAni;
	public UILabel Label_Tost;

	public static string LANGUAGE_TYPE = "EN";
	public static bool isStart;

	void Awake() {
		Application.targetFrameRate = 60;
		// vSyncCount must be 0 for targetFrameRate to take effect; with vsync on, the display
		// refresh governs the rate.
		QualitySettings.vSyncCount = 0;
		Input.multiTouchEnabled = false;
	}
    void Start () {
		StartCoroutine(Init());
		Init();
    }
	void OnEnable() {
		MessageDispatcher.AddListener("tost_mes", TostMessage);
		BCSceneManager.Instance.SceneChageStart += SceneChageStart;
		BCSceneManager.Instance.SceneChageEnd += SceneChageEnd;
	}

	void OnDisable() {
		MessageDispatcher.RemoveListener("tost_mes", TostMessage);
		BCSceneManager.Instance.SceneChageStart -= SceneChageStart;
		BCSceneManager.Instance.SceneChageEnd -= SceneChageEnd;
	}

	IEnumerator Init() {
		for(int count = 1; count < 4; count++) {
			string path = string.Format("/mnt/sdcard/Android/obb/com.example.decogirl/main.{0}.com.example.decogirl.obb", count);
			if(System.IO.File.Exists(path)) {
				System.IO.File.Delete(path);
			}
		}

		yield return new WaitForEndOfFrame();
		GetXmlData.Instance.Init();

		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "LogoScene");
	}

	public void SceneChageStart(string sceneName) {
		// The logo scene gets no overlay, so the first push from Init runs without a transition.
		if(!sceneName.Contains("LogoScene")) {
			mChangeBG.SetActive(true);
			mChangeAni.Play("ChangeSceneAni_In");
		}
	}

	public void SceneChageEnd(string sceneName) {
		if(!sceneName.Contains("LogoScene")) {
			mChangeAni.Play("ChangeSceneAni_out");
		}
	}

	public void TostMessage(IMessage rMessage) {
		string mes = (string)rMessage.Data;

		Label_Tost.text = mes;

		mTostAni.Play("TostAni");
	}

}
