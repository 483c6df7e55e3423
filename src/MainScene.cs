/*
 * Drives the title screen. A click goes straight on if the game scene already started this
 * session; otherwise it downloads the asset bundles listed in Strings.AssetFileName_KR. Progress,
 * completion and failure arrive as AssetBundleManager events that swap the start button for the
 * progress animation and back. On completion, a player with no saved first name gets the name
 * popup; everyone else goes to the game scene. A "resource" message also starts the download.
 */
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class MainScene : BCScene {
	public GameObject mPopName;
	public GameObject mPopResource;
	public GameObject mPopResourceFail;
	public GameObject mbtnStart;

	public UISlider Slider;
	public UILabel Label_persent;

	public Animation mMainAni;
	public Animation mMainCloudAni;
	public Animation mResoureAni;

	string[] urls;
	public bool isClick = true;
	public bool isDown = true;

	int version = 1;

	void OnEnable() {
		MessageDispatcher.AddListener("resource", ResourceDownLoad);
		AssetBundleManager.Instance.downloadProgress += onDownLoadProgress;
		AssetBundleManager.Instance.downloadComplete += onDownLoadComplete;
		AssetBundleManager.Instance.downloadFailed += onDownLoadFailed;
	}

	void OnDisable() {
		MessageDispatcher.RemoveListener("resource", ResourceDownLoad);
		AssetBundleManager.Instance.downloadProgress -= onDownLoadProgress;
		AssetBundleManager.Instance.downloadComplete -= onDownLoadComplete;
		AssetBundleManager.Instance.downloadFailed -= onDownLoadFailed;
	}
	void Awake()
	{
		AdMobManager.Instance.HideBannerAd();
	}

	void Start () {
		// On first launch, only the cloud animation plays and the START flag is saved; from the
		// second launch on, the ads are shown instead.
		if(Prefs.GetBool(Prefs.START,false)){
			if (Day7ADLib.Instance.isUseDay7Ad()){
				AdMobManager.Instance.ShowInterstitialAd();
			}
			Day7OfferwallAds.Instance.ShowPopup();
			Day7ADLib.Instance.ShowADMainIcon();
				
		}else{
			Prefs.SetBool(Prefs.START,true);
			mMainCloudAni.Play ("MainCloudAni");
		}
		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.Bgm, "Main_Bg");
		mMainAni.Play("MainAni");
	}

	public void OnClick() {

		if(!isClick)
			return;
		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect,"Se_Button");

		if(BaseScene.isStart)
			onDownLoadComplete();
		else{
			urls = new string[Strings.AssetFileName_KR.Length];
			for(int i = 0; i < urls.Length; i++){
				urls[i] = "assetbundle.game-content.example/project/Android/" + Strings.AssetFileName_KR[i];
			}

			// RESOURCE_SIZE holds the bundle count saved by the first progress callback of a
			// download. While it is below the current list length, the confirmation layer is
			// shown; otherwise the download starts at once.
			if(Prefs.GetInt(Prefs.RESOURCE_SIZE, 0) < urls.Length)
				AddWaitLayer(mPopResource.GetComponent<BCLayer>());
			else
				ResourceDownLoad(null);
		}
	}

	public override void BackPressed()
	{
		base.BackPressed();
		Day7ADLib.Instance.ShowADEnd();
	}

	public void ResourceDownLoad(IMessage rMessage) {
		// isClick stays false until completion or failure, so repeated clicks can't start a second
		// download.
		isClick = false;
		Day7ADLib.Instance.HideADMainIcon();
		StartCoroutine(AssetBundleManager.Instance.assetBundleRequestArray(urls, version, Strings.AssetFileName_KR));
	}

	public void onDownLoadProgress(float f, int index, int totalSize) {
		// isDown makes this block run once per attempt; onDownLoadFailed resets it so a retry
		// switches the UI again.
		if(index < totalSize && f > 0 && isDown){
			Day7ADLib.Instance.isDown = true;
			isDown = false;
			mbtnStart.SetActive(false);
			mResoureAni.gameObject.SetActive(true);
			mResoureAni.Play("ResoureAni");
			Prefs.SetInt(Prefs.RESOURCE_SIZE, totalSize);
		}
		Slider.value = f;

		// For example, f = 0.374 at index 2 of 5 shows "37% (2 / 5)"; the cast truncates rather
		// than rounds.
		int value = (int)(f * 100);
		Label_persent.text = string.Format("{0}% ({1} / {2})",value, index, totalSize);

	}

	public void onDownLoadComplete() {
		isClick = true;
		mResoureAni.gameObject.SetActive(false);
		if(Prefs.GetString(Prefs.FIRST_NAME, string.Empty).Length == 0) {
			mbtnStart.SetActive(true);
			AddWaitLayer(mPopName.GetComponent<BCLayer>());
		}
		else {
			Day7ADLib.Instance.HideADMainIcon();
			AdMobManager.Instance.SetData("CharChoice", false);
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "GameScene");
		}
	}

	public void onDownLoadFailed() {
		isClick = true;
		isDown = true;
		mbtnStart.SetActive(true);
		mResoureAni.gameObject.SetActive(false);

		AddWaitLayer(mPopResourceFail.GetComponent<BCLayer>());
	}
}
