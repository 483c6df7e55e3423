// Character choice, dressing, style reset, event story, settings and character talk.
using System.Linq;
using Day7SDK;
using UnityEngine;
using Xunit;

public class DressingTests : GameTest
{
	/// <summary>
	/// Sprite name of a UI2DSprite; null when the object is not found or has no sprite.
	/// </summary>
	internal static string Img(string name) => Find(name)?.GetComponent<UI2DSprite>().sprite2D?.name;
	/// <summary>
	/// Whether a child part of an item, such as a check or a lock, is itself active, whatever its
	/// parents' state.
	/// </summary>
	internal static bool Shown(string item, string part) => Find(item).transform.Find(part).gameObject.activeSelf;
	static string Icon(string item) => Find(item).transform.Find("spIcon").GetComponent<UI2DSprite>().sprite2D?.name;
	/// <summary>
	/// Text of tab i; null when that tab is absent, as index 6 is for card2.
	/// </summary>
	internal static string Tab(int i) => Find("btn_list" + i)?.transform.Find("Label_name").GetComponent<UILabel>().text;
	/// <summary>
	/// The bubble's close button is enabled only while a talk line is up.
	/// </summary>
	static bool Talking => Find("btn_x").GetComponent<UIButton>().enabled;
	/// <summary>
	/// Counts which of kind0 to kind4 Find returns, giving 0 to 5 gauge marks.
	/// </summary>
	static int Gauges(string kind) => Enumerable.Range(0, 5).Count(i => Find(kind + i));

	[Fact]
	public void CardShowsCharacterAndStartsDressing()
	{
		ToGameScene();
		Do("click card14", "wait 1");
		// card14 shows an event banner with no title image and no store button, but it still
		// becomes the current character.
		Assert.Equal(("event_p5_00", null, false), (Img("mBanner1"), Img("mBannerTitle1"), (bool)Find("btn_GameURL")));
		Assert.Equal("UnderCover", Prefs.GetString(Prefs.CHARACTER_NUM, null));
		// card2 fills in its banner, title, age and description, and btn_GameURL opens a store
		// link keyed by the character.
		Do("click card2", "wait 1", "click btn_GameURL");
		Assert.Equal(new[] { "University_Banner", "University_title_EN", "21", "A freshman on campus." },
			new[] { Img("mBanner1"), Img("mBannerTitle1"), Label("Label_Age"), Label("Label_Ex") });
		Assert.True(Shown("card2", "ChoiceCheck"));
		Assert.Equal("University", Prefs.GetString(Prefs.CHARACTER_NUM, null));
		Assert.Equal("http://link.studio.example/store?id=University", Application.OpenedUrls.Last());
		Do("click btn_decorateStart", "wait 2");
		Assert.Equal(new[] { "Hair", "Accessory", "Outer", "Top", "Bottom", "Background", null }, Enumerable.Range(0, 7).Select(Tab));
		Do("click btn_home", "wait 2");
		Assert.True(Loaded("MainScene"));
	}

	[Fact]
	public void DressingPutsOnItemsBackgroundAndVideoItems()
	{
		ToDressing("card2");
		Do("click btn_FullScreen");
		Assert.True(Playing("FullScreen", "FullAni_in"));
		// The talk bubble stays down in full screen.
		Assert.False(Talking);
		Do("wait 1", "click btn_fullSceenX");
		Assert.True(Playing("FullScreen", "FullAni_Out"));
		Do("click item0");
		Assert.Equal(("3_hair_2", "3_hair_2", true), (Outfit("University", "Hair"), Img("spHair"), Shown("item0", "spCheck")));
		Assert.Equal("3_hair_2", Icon("item0"));
		Assert.True(Shown("item2", "spLock"));
		// A locked item plays a rewarded video instead of being worn; the stub's chained video
		// callbacks finish within two seconds, and only then does the lock go.
		Do("click item2");
		Assert.Contains("[ads] video shown", Printed);
		Assert.Equal("3_hair_2", Outfit("University", "Hair"));
		Do("wait 2");
		Assert.False(Shown("item2", "spLock"));
		// Once unlocked, item2 is worn; item1 on the Background tab sets bg_2, stores it under
		// BG_University and moves the check off item0.
		Do("click item2", "click btn_list5", "click item1");
		Assert.Equal("3_hair_3", Outfit("University", "Hair"));
		Assert.Equal(("bg_2", "bg_2", true, false), (Img("spBG"), Prefs.GetString("BG_University", null), Shown("item1", "spCheck"), Shown("item0", "spCheck")));
		Assert.Equal("bg_2", Icon("item1"));
		Do("click btn_talk");
		Assert.Equal((false, "btn_p3_off"), (Prefs.GetBool(Prefs.MES_ON_OFF, true), Find("spMes").GetComponent<UISprite>().spriteName));
		Do("click btn_talk");
		Assert.Equal((true, "btn_p3_on"), (Prefs.GetBool(Prefs.MES_ON_OFF, false), Find("spMes").GetComponent<UISprite>().spriteName));
	}

	[Fact]
	public void DeleteConfirmedResetsTheOutfit()
	{
		ToDressing("card2");
		// Cancelling the delete prompt keeps the outfit; in the next step the second btn_delete
		// confirms, emptying every slot and hiding the top sprite.
		Do("click item0", "click btn_list3", "click item0", "click btn_delete", "click btn_cancel");
		Assert.Equal("3_top_1", Outfit("University", "Top"));
		Do("click btn_delete", "click btn_delete");
		Assert.Equal(("", "", false, false), (Outfit("University", "Hair"), Outfit("University", "Top"), Shown("item0", "spCheck"), (bool)Find("spTop")));
	}

	[Fact]
	public void KoreanStoryOpensOnceWithNamesAndFades()
	{
		// In Korean, wearing card10's set opens the story, and its first line holds the stored
		// name Park.
		ToDressing("card10", "KR");
		Do("click btn_list2", "click item0", "wait 1");
		Assert.True(Loaded("StoryScene"));
		Assert.Equal(("이안", "Park, 실험 결과가 나왔어.", "bg_2"), (Label("Label_name"), Label("Label_mes"), Img("BG")));
		Assert.Equal(("SideEffect_b", false), (Img("mCharacterMan"), (bool)Find("spSet")));
		// Each mesBox click moves on: the second line changes speaker and shows the set instead of
		// the male figure, and the third blanks the text while bg_5 comes in, with the text
		// appearing half a second later.
		Do("click mesBox", "wait 0.5");
		Assert.Equal(("MinaPark", "11_set_2", false), (Label("Label_name"), Img("spSet"), (bool)Find("mCharacterMan")));
		Do("click mesBox", "wait 0.6");
		Assert.Equal(("", "bg_5"), (Label("Label_mes"), Img("BG")));
		Do("wait 0.5");
		Assert.Equal("MinaPark, 부작용은 네가 자꾸 생각난다는 거야.", Label("Label_mes"));
		Do("click btn_url", "click btn_end", "wait 3");
		Assert.Equal("http://link.studio.example/store?id=SideEffect", Application.OpenedUrls.Last());
		Assert.Equal("헤어", Tab(0));
		// Wearing the set again must not replay the story: the whole log holds a single load of
		// StoryScene.
		Do("click btn_list2", "click item0", "wait 1");
		Assert.Single(Printed.Split('\n'), l => l == "[scene] load StoryScene");
	}

	[Fact]
	public void StoryWaitsForTheWholeOutfit()
	{
		ToDressing("card2", "KR");
		// Hair, accessory and top alone do not start the story; the bottom completes the outfit
		// and does.
		Do("click item0", "click btn_list1", "click item0", "click btn_list3", "click item0", "wait 1");
		Assert.False(Loaded("StoryScene"));
		Do("click btn_list4", "click item0", "wait 1");
		Assert.True(Loaded("StoryScene"));
	}

	[Fact]
	public void NoStoryOutsideKorean()
	{
		// The default language is English, where the set is worn but no story opens.
		ToDressing("card10");
		Do("click btn_list2", "click item0", "wait 1");
		Assert.Equal(("11_set_2", false), (Outfit("SideEffect", "Set"), Loaded("StoryScene")));
	}

	[Fact]
	public void SettingsChangeNamesAndVolumes()
	{
		ToGameScene();
		Assert.Equal("Mina Park", Label("Label_Name"));
		// Typing nothing empties the first name; confirming then shows a toast and keeps Mina.
		Do("click btn_setting", "type Label_firstName", "click btn_iden");
		Assert.Equal(("Please enter both names.", "Mina"), (Label("Label_Tost"), Prefs.GetString(Prefs.FIRST_NAME, null)));
		// One minus takes BGM from 0.5 to 0.4 and effects from 1.0 to 0.8, as BGM moves 0.1 and
		// effects 0.2 per step, so each shows four of five marks.
		Do("click btn_minus_bgm", "click btn_minus_effect");
		Assert.Equal(0.4, Prefs.GetFloat(Prefs.BGM_VOLUME, 0), 3);
		Assert.Equal(0.8, AudioController.GetCategoryVolume("EFFECT"), 3);
		Assert.Equal((4, 4), (Gauges("bgm_gauge"), Gauges("effect_gauge")));
		Do("click btn_plus_bgm");
		Assert.Equal((5, 0.5f), (Gauges("bgm_gauge"), AudioController.GetCategoryVolume("BGM")));
		// A complete name is saved, the full-name label updates and the popup closes.
		Do("type Label_firstName Sora", "click btn_iden");
		Assert.Equal(("Sora", "Sora Park", false), (Prefs.GetString(Prefs.FIRST_NAME, null), Label("Label_Name"), (bool)Find("PopSetting")));
	}

	[Fact]
	public void VolumesStopAtTheirBounds()
	{
		ToGameScene();
		Do("click btn_setting");
		// Seven steps are more than the five available, so the volumes stop at 0, then at 0.5 for
		// BGM and 1 for effects.
		for (int i = 0; i < 7; i++)
			Do("click btn_minus_bgm", "click btn_minus_effect");
		Assert.Equal(0, Prefs.GetFloat(Prefs.BGM_VOLUME, 1), 3);
		Assert.Equal(0, Prefs.GetFloat(Prefs.EFFECT_VOLUME, 1), 3);
		for (int i = 0; i < 7; i++)
			Do("click btn_plus_bgm", "click btn_plus_effect");
		Assert.Equal(0.5, Prefs.GetFloat(Prefs.BGM_VOLUME, 0), 3);
		Assert.Equal(1, Prefs.GetFloat(Prefs.EFFECT_VOLUME, 0), 3);
	}

	[Fact]
	public void CharacterTalksEveryThirtySecondsWhileTalkIsOn()
	{
		ToDressing("card2");
		// On entry a line with the full name shows at once; it hides after three seconds and
		// returns thirty seconds later.
		Assert.Contains("Mina Park", Label("Label_Mes"));
		Assert.True(Talking);
		Do("wait 3");
		Assert.False(Talking);
		Do("wait 30");
		Assert.True(Talking);
		string line = Label("Label_Mes");
		// btn_change picks a line that differs from the current one.
		Do("click btn_change");
		Assert.NotEqual(line, Label("Label_Mes"));
		Assert.Contains("Mina Park", Label("Label_Mes"));
		line = Label("Label_Mes");
		// Only the current line is kept in the shared list, with @ and the literal \n replaced as
		// on screen, so btn_change must show that same line again.
		var lines = GetXmlData.Instance.mMesData;
		lines.RemoveAll(m => m.Message.Replace("@", "Mina Park").Replace("\\n", "\n") != line);
		Assert.Single(lines);
		Do("click btn_change");
		Assert.Equal(line, Label("Label_Mes"));
		// After btn_x, no line is up twenty seconds after re-entering, none comes for forty
		// seconds with talk off, and one is up within 1.5 s of turning talk back on.
		Do("click btn_x");
		Assert.False(Talking);
		Do("click btn_back", "wait 1", "click btn_decorateStart", "wait 20");
		Assert.False(Talking);
		Do("click btn_talk", "wait 40");
		Assert.False(Talking);
		Do("click btn_talk", "wait 1.5");
		Assert.True(Talking);
	}

	[Fact]
	public void SetTakesOffTopAndBottomAndTopTakesOffSet()
	{
		ToDressing("card3");
		// As the results show, list2 is Top and list4 is Set for this character; the set worn last
		// takes off top and bottom, and a top worn afterwards takes off the set.
		Do("click btn_list2", "click item0", "click btn_list3", "click item0", "click btn_list4", "click item0");
		Assert.Equal(("", "", "4_set_1", false), (Outfit("Physical", "Top"), Outfit("Physical", "Bottom"), Outfit("Physical", "Set"), (bool)Find("spTop")));
		Do("click btn_list2", "click item1");
		Assert.Equal(("4_top_1", "", false), (Outfit("Physical", "Top"), Outfit("Physical", "Set"), (bool)Find("spSet")));
	}

	[Fact]
	public void AccessoriesGoToTheSlotOfTheirType()
	{
		ToDressing("card2");
		// Each accessory goes to the slot of its own type, whatever the click order, so all three
		// stay on and checked.
		Do("click btn_list1", "click item0", "click item1", "click item2");
		Assert.Equal(new[] { "3_acc_4", "3_acc_1", "3_acc_2" }, new[] { "Acc1", "Acc2", "Acc3" }.Select(c => Outfit("University", c)));
		Assert.All(new[] { "item0", "item1", "item2" }, i => Assert.True(Shown(i, "spCheck")));
	}

	[Fact]
	public void OutfitAndBackgroundStayWhenGameSceneLoadsAgain()
	{
		ToDressing("card2");
		// Going home and starting again restores the age, hair and background.
		Do("click item0", "click btn_list5", "click item1", "click btn_home", "wait 2", "click btn_start", "wait 3");
		Assert.True(Loaded("GameScene"));
		Assert.Equal(("21", "3_hair_2", "bg_2"), (Label("Label_Age"), Img("spHair"), Img("spBG")));
	}
}
