/*
 * Drives the game from a cold start and checks what each boot step leaves behind: the logo scene
 * with ad start-up and both database files, the store-version and offline checks, the permission
 * screen with its terms page per language, and the first MainScene run, which downloads resources
 * and then asks for a name. Further tests cover a second run's ads, stored volumes, the toast and
 * scene-change curtain, popup layers that wait and take the back key, and pushing and popping
 * scenes over BaseScene. Each test starts the game through the shared GameTest helpers, with
 * language, store version and network as options.
 */
using System.IO;
using com.ootii.Messages;
using Day7SDK;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	/// <summary>
	/// Prefix of the terms page; tests append the language code, as en, tw or ko.
	/// </summary>
	const string Terms = "http://admin.ad-terms.example/provision/provision.php?lang=";

	/// <summary>
	/// Reaches MainScene on a first run: three seconds cover the logo, btn_touch brings up
	/// btn_start, which is absent before it, and btn_start grants the permission.
	/// </summary>
	void ToMain()
	{
		Start();
		Do("wait 3", "click btn_touch", "click btn_start", "wait 0.2");
	}

	[Fact]
	public void BootPlaysLogoThenPermission()
	{
		Start();
		Do("wait 1");
		Assert.True(Loaded("LogoScene"));
		Assert.False(Loaded("PermissionScene"));
		Assert.Contains("[ads] ready (English)", Printed);
		Assert.True(File.Exists(Path.Combine(Save, "GameInfo.db")) && File.Exists(Path.Combine(Save, "GameData.db")));
		// The title click at three seconds replaces the logo with PermissionScene, loaded next to
		// BaseScene, and opens the English terms page.
		Do("wait 2", "click sp_title");
		Assert.True(Loaded("PermissionScene") && Loaded("BaseScene"));
		Assert.False(Loaded("LogoScene") || Loaded("MainScene"));
		Assert.Equal(new[] { Terms + "en" }, Application.OpenedUrls);
	}

	[Fact]
	public void NewerStoreVersionAsksForUpdate()
	{
		// A store version above the app's own brings up the update prompt in the chosen language;
		// confirming opens the store link, and the game neither moves on nor quits.
		Start("TW", storeVersion: "1.1");
		Do("wait 3");
		Assert.Equal("新版本已推出，請更新。", Label("Label_mes"));
		Do("click btn_iden");
		Assert.Equal(new[] { "http://bit.ly/2vvsQ1Y" }, Application.OpenedUrls);
		Assert.True(Loaded("LogoScene"));
		Assert.False(Loaded("PermissionScene") || Runtime.Quit);
		// 1.0.1 is also treated as newer, and with no language given the prompt is in English.
		Start(storeVersion: "1.0.1");
		Do("wait 3");
		Assert.Equal("A new version is out. Please update.", Label("Label_mes"));
	}

	[Fact]
	public void OfflineBootShowsErrorAndQuits()
	{
		// With no network, confirming the error quits rather than opening any link.
		Start(offline: true);
		Do("wait 3");
		Assert.Equal("Could not connect. Check your network and try again.", Label("Label_mes"));
		Assert.False(Loaded("PermissionScene") || Loaded("MainScene"));
		Do("click btn_iden");
		Assert.True(Runtime.Quit);
		Assert.Empty(Application.OpenedUrls);
	}

	[Fact]
	public void PermissionScreenAsksAndOpensMain()
	{
		Start("TW");
		Do("wait 3");
		Assert.Null(Find("btn_start"));
		// btn_touch opens the terms page for tw; btn_start then grants the stubbed permission and
		// swaps PermissionScene for MainScene.
		Do("click sp_title", "click btn_touch");
		Assert.Equal(new[] { Terms + "tw" }, Application.OpenedUrls);
		Do("click btn_start", "wait 1");
		Assert.Contains("[permission] granted", Printed);
		Assert.True(Loaded("MainScene"));
		Assert.False(Loaded("PermissionScene"));
	}

	[Fact]
	public void FirstMainRunDownloadsThenAsksName()
	{
		ToMain();
		// First-run state: the cloud animation plays and START is stored, but neither the main ad
		// icon nor an interstitial appears.
		Assert.True(Playing("Cloud", "MainCloudAni"));
		Assert.True(Prefs.GetBool(Prefs.START, false));
		Assert.Equal("Main_Bg", AudioController.MusicPlaying);
		Assert.DoesNotContain("[ads] main icon shown", Printed);
		Assert.DoesNotContain("[ads] interstitial shown", Printed);
		Do("click btn_start");
		Assert.NotNull(Find("PopResource"));
		// Confirming the download hides btn_start; 0.1 s later the label must end in a count of
		// files done out of 17, between 1 and 17, such as "(5 / 17)".
		Do("click btn_iden", "wait 0.1");
		Assert.Null(Find("btn_start"));
		Assert.Matches(@"^\d+% \(([1-9]|1[0-7]) / 17\)$", Label("Label_persent"));
		Assert.True(Find("Slider").GetComponent<UISlider>().value > 0);
		// Once all 17 files are in, the name popup replaces the resource view and RESOURCE_SIZE
		// holds 17; GameScene waits for a name.
		Do("wait 3");
		Assert.NotNull(Find("PopName"));
		Assert.Null(Find("Resource"));
		Assert.Equal(17, Prefs.GetInt(Prefs.RESOURCE_SIZE, 0));
		Assert.False(Loaded("GameScene"));
	}

	[Fact]
	public void UnreachableServersShowFailPopupAndAllowRetry()
	{
		// Nothing listens on port 1 of the loopback address, so every download request fails.
		Proxy("http://127.0.0.1:1");
		ToMain();
		Do("click btn_start", "click btn_iden", "wait 1");
		Assert.NotNull(Find("PopResourceFail"));
		Assert.Null(Find("PopName"));
		// Closing the failure popup leaves RESOURCE_SIZE unset, so btn_start offers the download
		// again.
		Do("click btn_iden");
		Assert.Null(Find("PopResourceFail"));
		Assert.Equal(-1, Prefs.GetInt(Prefs.RESOURCE_SIZE, -1));
		Do("click btn_start");
		Assert.NotNull(Find("PopResource"));
	}

	[Fact]
	public void LaterRunShowsAdsAndSkipsDownloadPopup()
	{
		// ToGameScene completes a first run with the name Mina; mark limits the checks below to
		// output printed after the restart.
		ToGameScene();
		int mark = Printed.Length;
		Start();
		Do("wait 3");
		Assert.True(Loaded("MainScene"));
		string later = Printed.Substring(mark);
		// A later run shows the interstitial, the LiveOps notice popup and the main ad icon, all
		// held back on the first run.
		Assert.Contains("[ads] interstitial shown", later);
		Assert.Contains("[offerwall] popup notice", later);
		Assert.Contains("[ads] main icon shown", later);
		// btn_start skips the download and the name popup and goes straight to GameScene with the
		// stored name.
		Do("click btn_start");
		Assert.Null(Find("PopResource"));
		Do("wait 3");
		Assert.True(Loaded("GameScene"));
		Assert.Null(Find("PopName"));
		Assert.Equal("Mina", Prefs.GetString(Prefs.FIRST_NAME, ""));
	}

	[Fact]
	public void NameEntryNeedsBothNamesInKorean()
	{
		Start("KR");
		Do("wait 3", "click sp_title", "click btn_touch", "click btn_start", "wait 0.2",
			"click btn_start", "click btn_iden", "wait 3");
		Assert.Equal(new[] { Terms + "ko" }, Application.OpenedUrls);
		Assert.Equal("성", Label("Label_firstTitle"));
		Assert.Equal("이름", Label("Label_SeconTitle"));
		// With only the family name typed, confirming shows a toast and stores nothing; both names
		// are needed before GameScene loads.
		Do("type Label_firstName 김", "click btn_iden");
		Assert.Equal("성과 이름을 모두 입력해 주세요.", Label("Label_Tost"));
		Assert.False(PlayerPrefs.HasKey(Prefs.FIRST_NAME));
		Assert.True(Loaded("MainScene"));
		Do("type Label_SecondName 민지", "click btn_iden", "wait 2");
		Assert.Equal("김", Prefs.GetString(Prefs.FIRST_NAME, ""));
		Assert.Equal("민지", Prefs.GetString(Prefs.SECOND_NAME, ""));
		Assert.True(Loaded("GameScene"));
		Assert.False(Loaded("MainScene"));
		Assert.Equal("작은 옷 대여점 사장님.", Label("Label_Ex"));
	}

	[Fact]
	public void SoundsPlayAtStoredVolumes()
	{
		// Volumes are stored before start, so MainScene must apply them to the BGM and EFFECT
		// categories.
		Prefs.SetFloat(Prefs.BGM_VOLUME, 0.3f);
		Prefs.SetFloat(Prefs.EFFECT_VOLUME, 0.6f);
		ToMain();
		Assert.Equal("Main_Bg", AudioController.MusicPlaying);
		Assert.Equal(0.3f, AudioController.GetCategoryVolume("BGM"));
		Do("click btn_start");
		Assert.Contains("[sound] play Se_Button", Printed);
		Assert.Equal(0.6f, AudioController.GetCategoryVolume("EFFECT"));
	}

	[Fact]
	public void ToastAndSceneChangeCurtain()
	{
		Start();
		Do("wait 1");
		Assert.True(Loaded("LogoScene"));
		Assert.Null(Find("ChangeBG"));
		// ChangeBG covers the scene change and is gone one second later.
		Do("wait 2", "click btn_touch", "click btn_start");
		Assert.NotNull(Find("ChangeBG"));
		Do("wait 1");
		Assert.Null(Find("ChangeBG"));
		// A tost_mes message alone sets the toast text and plays its animation.
		MessageDispatcher.SendMessageData("tost_mes", "Saved!");
		Assert.Equal("Saved!", Label("Label_Tost"));
		Assert.True(Playing("Tost", "TostAni"));
	}

	[Fact]
	public void LayersWaitAndBackKeyEndsOnlyEnabledLayer()
	{
		ToMain();
		var scene = Find("MainScene").GetComponent<MainScene>();
		// With back disabled on PopResource, the back key leaves it open and the end ad is shown
		// instead.
		scene.mPopResource.GetComponent<BCLayer>().backKeyEnable = false;
		Do("click btn_start", "click btn_start");
		// PopName waits behind the open PopResource and appears only once that layer closes.
		scene.AddWaitLayer(scene.mPopName.GetComponent<BCLayer>());
		Assert.NotNull(Find("PopResource"));
		Assert.Null(Find("PopName"));
		Do("back");
		Assert.Contains("[ads] end ad shown", Printed);
		Assert.NotNull(Find("PopResource"));
		// Cancel closes PopResource and releases the waiting PopName, whose back key is enabled,
		// so the next back closes it.
		Do("click btn_cancel");
		Assert.Null(Find("PopResource"));
		Assert.NotNull(Find("PopName"));
		Do("back");
		Assert.Null(Find("PopName"));
		Assert.Null(Find("PopResource"));
		Assert.True(Loaded("MainScene"));
	}

	[Fact]
	public void PushAndPopKeepBootScene()
	{
		Start();
		Do("wait 3", "click btn_touch");
		// Pushing MainScene unloads PermissionScene but keeps BaseScene; popping returns
		// PermissionScene without btn_start, and BaseScene's toast label stays.
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "MainScene");
		Do("wait 0.5");
		Assert.True(Loaded("MainScene") && Loaded("BaseScene"));
		Assert.False(Loaded("PermissionScene"));
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP, "PermissionScene");
		Do("wait 0.5");
		Assert.True(Loaded("PermissionScene") && Loaded("BaseScene"));
		Assert.False(Loaded("MainScene"));
		Assert.Null(Find("btn_start"));
		Assert.NotNull(Find("Label_Tost"));
	}
}
