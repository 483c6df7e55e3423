/*
 * Drives a character dress-up screen made of a row of category tabs, a recycled item list, a
 * background picker and a message-box toggle. CatagoryList must run first. It stores the
 * PreCharacter, splits the character's category string into tabs and loads the first tab through
 * ListSetting, which refills arItemData and resets mListView. mListView then pulls its rows back
 * through OnGetItemCount and OnUpdateItem. Item and background picks arrive as dispatcher
 * messages. Picks flagged for video wait until Day7VideoAdFinished clears their Prefs flag, and an
 * outfit pick can push StoryScene through EventStoryCheck.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

using UnityEngine;
using com.ootii.Messages;
using Day7SDK;

/// <summary>
/// Decorate.
/// </summary>
public class Decorate : MonoBehaviour
{
	public CUIListView mListView;

	public UIScrollView mScrollView;

	public UI2DSprite spBG;
	public UISprite spMes;
	public UIButton BtnMes;
	public Animation mFullSceenAni;
	public Animation mAnimation;
	public UIGrid mCatagoryGrid;
	public GameObject[] mCatagoryBtn;
	public GameObject[] mCatagoryChoice;
	PreCharacter mPreCharacter;
	CharData mCharData;
	/// <summary>
	/// Row 0 holds the sprite names set on mCatagoryBtn and row 1 those set on mCatagoryChoice. The
	/// column is the category number parsed from the character data, so each number must lie in 0
	/// to 7.
	/// </summary>
	string[,] mIconName = new string[,] {
		{ "tab_p3_off01", "tab_p3_off02", "tab_p3_off04", "tab_p3_off05", "tab_p3_off06", "tab_p3_off07", "tab_p3_off08", "tab_p3_off09" },
		{ "tab_p3_on01", "tab_p3_on02", "tab_p3_on04", "tab_p3_on05", "tab_p3_on06", "tab_p3_on07", "tab_p3_on08", "tab_p3_on09" }
	};
	/// <summary>
	/// Localization keys, indexed by the same category number as the columns of mIconName.
	/// </summary>
	string[] mLabelName = new string[] { "Text_1_12", "Text_1_13", "Text_1_15", "Text_1_16", "Text_1_17", "Text_1_18", "Text_1_19", "Text_1_20" };
	/// <summary>
	/// Items of the current tab. ListSetting rebuilds it and the list view callbacks read it, so
	/// any index passed to OnUpdateItem must stay below its Count.
	/// </summary>
	public List<ItemData> arItemData = new List<ItemData>();
	/// <summary>
	/// Prefs key of the item waiting on a video ad; VideoReset clears that key when an ad finishes.
	/// </summary>
	string mVideoSaveName;
	/// <summary>
	/// Character key set by CatagoryList and used for item lookups, Prefs keys and both switch
	/// statements; it stays empty until CatagoryList runs.
	/// </summary>
	string mAssetName = string.Empty;
	/// <summary>
	/// Position of the selected tab within mCatagory, and also the index into mCatagoryBtn and
	/// mCatagoryChoice.
	/// </summary>
	int mCatagoryNum;
	string[] mCatagory;

	#region 기본함수영역
	/// <summary>
	/// Each subscription here is removed in OnDisable with the same handler, so a disabled screen
	/// receives no picks, resets or ad results.
	/// </summary>
	private void OnEnable()
	{
		Day7VideoAdManager.Instance.Day7VideoAdFinished += OnVideoSuccess;

		MessageDispatcher.AddListener("Item_number", OnItemChoice, true);
		MessageDispatcher.AddListener("BGnumber", OnBGChoice, true);
		MessageDispatcher.AddListener("style_delete", StyleReset, true);
	}

	private void OnDisable()
	{
		Day7VideoAdManager.Instance.Day7VideoAdFinished -= OnVideoSuccess;

		MessageDispatcher.RemoveListener("Item_number", OnItemChoice);
		MessageDispatcher.RemoveListener("BGnumber", OnBGChoice);
		MessageDispatcher.RemoveListener("style_delete", StyleReset);
	}

	void Start()
	{
		// The callbacks are set before Init so the list view can ask for the count and rows as
		// soon as it builds.
		mListView.OnUpdateItem = OnUpdateItem;
		mListView.OnGetItemCount = OnGetItemCount;
		mListView.Init();
		mScrollView.enabled = true;

		// The message button shows the stored toggle, which counts as on when no value is saved.
		if (Prefs.GetBool(Prefs.MES_ON_OFF, true))
		{
			spMes.spriteName = "btn_p3_on";
			BtnMes.normalSprite = "btn_p3_on";
		}
		else
		{
			spMes.spriteName = "btn_p3_off";
			BtnMes.normalSprite = "btn_p3_off";
		}
	}
	#endregion

	/// <summary>
	/// Chooses the action by button name; the click sound at the end plays for every name, matched
	/// or not.
	/// </summary>
	public void OnClick(GameObject _button)
	{
		if (_button.name.Equals("btn_back"))
		{
			mAnimation.Play("InGameAni_Decorate");
		}
		else if (_button.name.Equals("btn_FullScreen"))
		{
			// The message box is closed before the full-screen animations start.
			mPreCharacter.MesBoxClose();
			mAnimation.Play("InGameAni_FullScreen");
			mFullSceenAni.Play("FullAni_in");
		}
		else if (_button.name.Equals("btn_fullSceenX"))
		{
			mAnimation.Play("InGameAni_FullScreenOut");
			mFullSceenAni.Play("FullAni_Out");
		}
		else if (_button.name.Equals("btn_talk"))
		{
			// Flips the stored toggle and broadcasts message_in or message_out, which
			// MessageScript uses to resume or stop its message box; the button sprite follows the
			// new state.
			if (Prefs.GetBool(Prefs.MES_ON_OFF, true))
			{
				Prefs.SetBool(Prefs.MES_ON_OFF, false);
				MessageDispatcher.SendMessage("message_out", 0.0f);
				spMes.spriteName = "btn_p3_off";
				BtnMes.normalSprite = "btn_p3_off";
			}
			else
			{
				Prefs.SetBool(Prefs.MES_ON_OFF, true);
				MessageDispatcher.SendMessage("message_in", 0.0f);
				spMes.spriteName = "btn_p3_on";
				BtnMes.normalSprite = "btn_p3_on";
			}
		}
		else if (_button.name.Equals("btn_Share"))
		{
		}
		else if (_button.name.Equals("btn_Save"))
		{
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "SaveScene", null);
		}

		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
	}

	public void OnClickList(GameObject _button)
	{
		// Only the last character of the button name is parsed, so tab buttons need names ending
		// in one digit; a name ending in "3" selects mCatagory[3].
		int num = int.Parse(_button.name.Substring(_button.name.Length - 1));

		// Re-selecting the current tab returns early, without the sound.
		if (mCatagoryNum == num)
			return;

		// The old highlight is hidden here and ListSetting shows the new one.
		mCatagoryChoice[mCatagoryNum].SetActive(false);
		mCatagoryNum = num;

		// Category "7" lists items under the "BG" key instead of the character key. With the data
		// string "0,1,7", for example, the third tab becomes the background list.
		if (mCatagory[mCatagoryNum] == "7")
			ListSetting("BG");
		else
			ListSetting(mAssetName);

		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
	}

	/// <summary>
	/// Raises the update item event.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="go">Go.</param>
	public void OnUpdateItem(int index, GameObject go)
	{
		// The list view supplies go, which is activated before ItemSetting fills it from
		// arItemData[index] and the current mCharData.
		PreItemCard mItemCard = go.GetComponent<PreItemCard>();
		go.SetActive(true);
		mItemCard.ItemSetting(arItemData[index], mCharData);
	}

	/// <summary>
	/// Raises the get item count event.
	/// </summary>
	/// <returns>The obj item.</returns>
	public int OnGetItemCount()
	{
		return arItemData.Count;
	}

	/// <summary>
	/// Resets to the first tab and rebuilds all eight tab slots from the comma-separated Catagory
	/// string, hiding slots past its length. For "0,2,7", slots 0 to 2 are shown with the icons and
	/// labels of categories 0, 2 and 7. Each entry must parse as an int from 0 to 7, or int.Parse
	/// or the array lookups throw.
	/// </summary>
	public void CatagoryList(PreCharacter PreCharacter, GetXmlData.CharacterData _characterData)
	{
		// Hides the highlight of the previously selected tab before mCatagoryNum is reset to 0.
		mCatagoryChoice[mCatagoryNum].SetActive(false);
		mCatagoryNum = 0;
		mPreCharacter = PreCharacter;

		char[] splitChar = ",".ToCharArray();
		mCatagory = _characterData.Catagory.Split(splitChar);

		for (int i = 0; i < 8; i++)
		{
			if (i < mCatagory.Length)
			{
				mCatagoryBtn[i].SetActive(true);
				int num = int.Parse(mCatagory[i]);

				GameObject sp_icon = mCatagoryBtn[i].transform.Find("sp_icon").gameObject;
				sp_icon.GetComponent<UISprite>().spriteName = mIconName[0, num];

				GameObject Label_name = mCatagoryBtn[i].transform.Find("Label_name").gameObject;
				Label_name.GetComponent<UILabel>().text = Localization.Get(mLabelName[num]);

				sp_icon = mCatagoryChoice[i].transform.Find("sp_icon").gameObject;
				sp_icon.GetComponent<UISprite>().spriteName = mIconName[1, num];

				Label_name = mCatagoryChoice[i].transform.Find("Label_name").gameObject;
				Label_name.GetComponent<UILabel>().text = Localization.Get(mLabelName[num]);
			}
			else
			{
				mCatagoryBtn[i].SetActive(false);

			}
		}

		// Gives AssetBundleManager a new, empty sprite dictionary before the new character's list
		// is built.
		AssetBundleManager.Instance.mSpriteImg = new Dictionary<string, Sprite>();
		mAssetName = _characterData.Key;
		mCharData = GameDBDataManager.Instance.GetCharacterData(mAssetName);
		mPreCharacter.MessageInit(mAssetName);
		ListSetting(mAssetName);
	}

	/// <summary>
	/// Shows the current tab's highlight, fetches the items for assetName and the tab's category
	/// string, and resets the list view so it rebuilds from the new arItemData.
	/// </summary>
	public void ListSetting(string assetName)
	{
		mCatagoryChoice[mCatagoryNum].SetActive(true);
		arItemData = GameDBInfoManager.Instance.GetItemData(assetName, mCatagory[mCatagoryNum]);
		mListView.Reset();
	}

	#region 아이템선택 부분
	/// <summary>
	/// Raises the item choice event.
	/// </summary>
	public void OnItemChoice(IMessage rMessage)
	{
		// rMessage.Data must be an ItemData, or the cast throws.
		ItemData itemData = (ItemData)rMessage.Data;

		// A video item is held back while its Prefs flag under ImageName is still true, which is
		// the default; BaseScene.TEST skips the ad. This branch only records the name, VideoReset
		// later clears the flag, and the item must then be picked again.
		if (itemData.Video == "1" && Prefs.GetBool(itemData.ImageName, true) && !BaseScene.TEST)
		{
			mVideoSaveName = itemData.ImageName;
			Day7VideoAdManager.Instance.ShowVideoAd();
		}
		else
		{
			// Broadcasts the pick, then re-reads mCharData so that EventStoryCheck compares the
			// stored outfit before the rows are redrawn.
			MessageDispatcher.SendMessageData("character_number", itemData, 0f);
			mCharData = GameDBDataManager.Instance.GetCharacterData(mAssetName);
			EventStoryCheck();
			ListRefresh();
		}
	}

	public void OnBGChoice(IMessage rMessage)
	{
		ItemData itemData = (ItemData)rMessage.Data;

		if (itemData.Video == "1" && Prefs.GetBool(itemData.ImageName, true) && !BaseScene.TEST)
		{
			mVideoSaveName = itemData.ImageName;
			Day7VideoAdManager.Instance.ShowVideoAd();
		}
		else
		{
			// Loads the sprite from the BG asset bundle and saves its name per character, for
			// example under the key "BG_University".
			spBG.sprite2D = AssetBundleManager.Instance.getObject(
			"BG.assetBundle", itemData.ImageName, typeof(Sprite)
			) as Sprite;

			Prefs.SetString(string.Format("BG_{0}", mAssetName), itemData.ImageName);
		}
		
		// Unlike OnItemChoice, this method redraws the list in both branches.
		ListRefresh();
	}

	/// <summary>
	/// Lists the refresh.
	/// </summary>
	public void ListRefresh()
	{
		mListView.Refresh(false);
	}

	/// <summary>
	/// Raises the video success event.
	/// </summary>
	public void OnVideoSuccess()
	{
		StartCoroutine(VideoReset());
	}

	/// <summary>
	/// Clears the flag of the waiting item so it no longer needs an ad, then redraws the rows 0.1
	/// seconds later.
	/// </summary>
	IEnumerator VideoReset()
	{
		Prefs.SetBool(mVideoSaveName, false);
		yield return new WaitForSeconds(0.1f);
		ListRefresh();
	}
	#endregion

	#region 스타일 리셋 부분
	/// <summary>
	/// StyleReset
	/// </summary>
	public void StyleReset(IMessage rMessage)
	{
		// Picks the PreCharacter reset for the current key. A key not listed skips the reset but
		// still reloads mCharData and redraws.
		switch (mAssetName)
		{
			case "RentalShop":
				mPreCharacter.RentalShopReset();
				break;
			case "iljin2":
				mPreCharacter.Iljin2Reset();
				break;
			case "University":
				mPreCharacter.UniversityReset();
				break;
			case "Physical":
				mPreCharacter.PhysicalReset();
				break;
			case "Cheonghak":
				mPreCharacter.CheonghakReset();
				break;
			case "Voice":
				mPreCharacter.VoiceReset();
				break;
			case "Deoksoon":
				mPreCharacter.DeoksoonReset();
				break;
			case "CompanyLove":
				mPreCharacter.CompanyLoveReset();
				break;
			case "BrotherFriend":
				mPreCharacter.BrotherFriendReset();
				break;
			case "LoveSuccessPackage":
				mPreCharacter.LoveSuccessPackageReset();
				break;
			case "SideEffect":
				mPreCharacter.SideEffectReset();
				break;
			case "Detective":
				mPreCharacter.DetectiveReset();
				break;
			case "SafeReturn":
				mPreCharacter.SafeReturnReset();
				break;
			case "GirlFeeling":
				mPreCharacter.GirlFeelingReset();
				break;
			case "UnderCover":
				mPreCharacter.UnderCoverReset();
				break;
			case "MemoryTalk":
				mPreCharacter.MemoryTalkReset();
				break;
		}

		mCharData = GameDBDataManager.Instance.GetCharacterData(mAssetName);
		ListRefresh();
	}
	#endregion

	#region 스토리 출현 관련
	#region EventStoryResourceCheck
	/// <summary>
	/// Returns true and pushes StoryScene when the current outfit matches a fixed set for this
	/// character. It returns false at once if this character's story flag is already set or the
	/// language is not "KR", so each story plays at most once.
	/// </summary>
	public bool EventStoryCheck()
	{
		if(Prefs.GetBool(string.Format("{0}_{1}", Prefs.STORY_NAME, mAssetName), false) ||
			BaseScene.LANGUAGE_TYPE != "KR")
			return false;

		bool event_check = false;

		// Every listed field must match exactly and unlisted fields are ignored; "SideEffect", for
		// example, needs only Set "11_set_2", whatever the hair. An unknown key leaves event_check
		// false.
		switch (mAssetName)
		{
			case "RentalShop":
				if (mCharData.Hair == "front_hair0_3"
					&& mCharData.Face == "1_face_pure_4"
					&& mCharData.Set == "1_look_pure3")
				{
					event_check = true;
				}
				break;
			case "iljin2":
				if (mCharData.Hair == "2_hair_4"
					&& mCharData.Top == "2_top_1"
					&& mCharData.Bottom == "2_bottoms_5"
					&& mCharData.Acc1 == "2_acc_6")
				{
					event_check = true;
				}
				break;
			case "University":
				if (mCharData.Hair == "3_hair_2"
					&& mCharData.Top == "3_top_1"
					&& mCharData.Bottom == "3_bottom_4"
					&& mCharData.Acc1 == "3_acc_4")
				{
					event_check = true;
				}
				break;
			case "Physical":
				if (mCharData.Hair == "4_hair_5"
					&& mCharData.Top == "4_top_6"
					&& mCharData.Bottom == "4_bottom_6")
				{
					event_check = true;
				}
				break;
			case "Cheonghak":
				if (mCharData.Hair == "5_hair_5"
					&& mCharData.Top == "5_top_2"
					&& mCharData.Bottom == "5_bottom_4"
					&& mCharData.Acc2== "5_acc_3")
				{
					event_check = true;
				}
				break;
			case "Voice":
				if (mCharData.Hair == "6_hair_13"
					&& mCharData.Set == "6_set_17"
					&& mCharData.Acc1 == "6_acc_3")
				{
					event_check = true;
				}
				break;
			case "Deoksoon":
				if (mCharData.Hair == "7_hair_1"
					&& mCharData.Top == "7_top_2"
					&& mCharData.Bottom == "7_bottom_3"
					&& mCharData.Acc1 == "7_acc_3")
				{
					event_check = true;
				}
				break;
			case "CompanyLove":
				if (mCharData.Hair == "8_hair_3"
					&& mCharData.Top == "8_top_1"
					&& mCharData.Bottom == "8_bottom_4")
				{
					event_check = true;
				}
				break;
			case "BrotherFriend":
				if (mCharData.Hair == "9_hair_3"
					&& mCharData.Top == "9_top_2"
					&& mCharData.Bottom == "9_bottom_3"
					&& mCharData.Outer == "9_outer_2"
					&& mCharData.Acc3 == "9_acc_5")
				{
					event_check = true;
				}
				break;
			case "LoveSuccessPackage":
				if (mCharData.Hair == "10_hair_0"
					&& mCharData.Set == "10_set_1")
				{
					event_check = true;
				}
				break;
			case "SideEffect":
				if (mCharData.Set == "11_set_2")
				{
					event_check = true;
				}
				break;
			case "Detective":
				if (mCharData.Hair == "12_hair_0_3"
					&& mCharData.Set == "12_set_0_1")
				{
					event_check = true;
				}
				break;
			case "SafeReturn":
				if (mCharData.Hair == "13_hair_5"
					&& mCharData.Top == "13_top_2"
					&& mCharData.Bottom == "13_bottom_2")
				{
					event_check = true;
				}
				break;
			case "GirlFeeling":
				if (mCharData.Hair == "14_hair_5"
					&& mCharData.Set == "14_set_6")
				{
					event_check = true;
				}
				break;
			case "UnderCover":
				if (mCharData.Hair == "15_hair_2"
					&& mCharData.Set == "15_set_2")
				{
					event_check = true;
				}
				break;
			case "MemoryTalk":
				if (mCharData.Hair == "16_hair_2"
					&& mCharData.Top == "16_top_4"
					&& mCharData.Bottom == "16_bottom_1"
					&& mCharData.Acc1 == "16_acc_4"
					&& mCharData.Acc2 == "16_acc_6")
				{
					event_check = true;
				}
				break;
		}

		if (event_check)
		{
			// The flag is set before the scene push, so later checks return false early.
			Prefs.SetBool(string.Format("{0}_{1}", Prefs.STORY_NAME, mAssetName), true);
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "StoryScene", null);
		}
		
		return event_check;
	}
	#endregion
	#endregion
}
