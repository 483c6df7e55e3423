/*
 * Routes the permission screen's buttons by GameObject name: one opens a popup, one opens the
 * terms page for the current language, and the start button requests the Android permission.
 */
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

using Day7AdPlugin;
public class PermissionScene : BCScene {
	public Sprite[] sp_permissionImg_EN;
	public Sprite[] sp_permissionImg_TW;
	public Sprite[] sp_permissionImg_KR;
	public UI2DSprite[] sp_img;

	public GameObject mPopup;


	void Start(){
	}

	public void OnClicked(GameObject _button) {
		if(_button.name.Equals("btn_touch")){
			mPopup.SetActive (true);
		}else if(_button.name.Equals("btn_start")) {
			// The scene is replaced right after the request, without waiting for its result.
			AndroidInterface.requestPermission();
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "MainScene");
		}else if (_button.name.Equals("sp_title")) {
			if (BaseScene.LANGUAGE_TYPE == "KR") {
				Application.OpenURL("http://admin.ad-terms.example/provision/provision.php?lang=ko");
			}else if (BaseScene.LANGUAGE_TYPE == "TW") {
				Application.OpenURL("http://admin.ad-terms.example/provision/provision.php?lang=tw");
			}else{
				Application.OpenURL("http://admin.ad-terms.example/provision/provision.php?lang=en");
			}
		}
	}

}
