// Album and share.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using Day7SDK;
using TwitterKit.Unity;
using UnityEngine;
using Xunit;
using static DressingTests;

public class AlbumTests : GameTest
{
	/// <summary>
	/// Path of slot i's capture in the save folder; after a delete, that slot's file must be gone.
	/// </summary>
	string Capture(int i) => $"{Save}/capture{i}.png";
	/// <summary>
	/// True when the album marks the slot as selected; a freshly opened album selects the lowest
	/// empty slot.
	/// </summary>
	static bool Checked(int slot) => Shown("slot" + slot, "ChoiceCheck");
	/// <summary>
	/// Reads the size from a PNG's IHDR chunk: after the 8-byte signature and the chunk's length
	/// and type, bytes 16–19 hold the width and 20–23 the height, big-endian, so a capture gives
	/// (215, 320).
	/// </summary>
	static (int, int) Size(byte[] png) => (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));

	[Fact]
	public void SaveLoadAndDeleteALook()
	{
		ToDressing("card2");
		// item0 is a hair, and item1 on the Background tab (list5) is bg_2; btn_Save opens the
		// album on empty slot 0.
		Do("click item0", "click btn_list5", "click item1", "click btn_Save", "wait 1");
		Assert.True(Checked(0));
		// The second btn_Save, confirmed by btn_iden, writes the capture and a row holding
		// character, hair and background.
		Do("click btn_Save", "click btn_iden", "wait 1");
		Assert.Equal(("Saved.", (215, 320), false), (Label("Label_Tost"), Size(File.ReadAllBytes(Capture(0))), Shown("slot0", "spLock")));
		Assert.Equal("University 3_hair_2 bg_2", Query("SELECT Key || ' ' || Hair || ' ' || BG FROM AlbumData WHERE Name LIKE '%/capture0.png'"));
		// A different look is put on, so clicking slot 0 must switch the preview back to the saved
		// look; slot 1 is now the first empty one.
		Do("click btn_back", "wait 3", "click btn_list0", "click item1", "click btn_list5", "click item2", "click btn_Save", "wait 1");
		Assert.Equal(("bg_3", false, true), (Img("spBG"), Checked(0), Checked(1)));
		Do("click slot0", "wait 1");
		Assert.Equal(("bg_2", "3_hair_2", true), (Img("spBG"), Img("spHair"), (bool)Find("btn_Load")));
		Do("click btn_Load", "click btn_iden", "wait 1");
		Assert.Equal(("Loaded.", "3_hair_2", "bg_2"), (Label("Label_Tost"), Outfit("University", "Hair"), Prefs.GetString("BG_University", null)));
		// A confirmed delete removes both the PNG and the row, and the slot offers Save again.
		Do("click btn_Delete", "click btn_iden", "wait 1");
		Assert.Equal((false, "0", true), (File.Exists(Capture(0)), Query("SELECT COUNT(*) FROM AlbumData"), (bool)Find("btn_Save")));
		Do("click btn_back", "wait 3");
		Assert.Equal((true, "Hair"), (Loaded("GameScene"), Tab(0)));
	}

	[Fact]
	public void LoadMakesTheAlbumCharacterTheCurrentOne()
	{
		ToDressing("card2");
		// Saves a University look, then opens the album from card10 and loads slot 0 there.
		Do("click item0", "click btn_Save", "wait 1", "click btn_Save", "click btn_iden", "wait 1", "click btn_back", "wait 3",
			"click btn_back", "wait 1", "click card10", "wait 1", "click btn_decorateStart", "wait 2", "click btn_Save", "wait 1",
			"click slot0", "wait 1", "click btn_Load", "click btn_iden", "click btn_back", "wait 3");
		// After the load, the current character, the banner and the hair all come from the album
		// look, not from card10.
		Assert.Equal(("University", "University_Banner", "3_hair_2"), (Prefs.GetString(Prefs.CHARACTER_NUM, null), Img("mBanner2"), Img("spHair")));
	}

	[Fact]
	public void AlbumOpensOnTheFirstEmptySlot()
	{
		ToDressing("card2");
		// Fills slot 0, then saves into slot 2 by hand, which leaves slot 1 empty.
		Do("click btn_Save", "wait 1", "click btn_Save", "click btn_iden", "wait 1", "click slot2", "wait 1", "click btn_Save", "click btn_iden",
			"wait 1", "click btn_back", "wait 3", "click btn_Save", "wait 1");
		Assert.True(File.Exists(Capture(2)));
		// The reopened album selects slot 1, the lowest empty slot, not the slot after the last
		// save.
		Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(Checked));
	}

	[Fact]
	public void ShareSendsACaptureOnTheCharactersBackground()
	{
		ToDressing("card2");
		// bg_2 is put on before sharing, so the 215×320 capture must show that background.
		Do("click btn_list5", "click item1", "click btn_Share", "wait 1");
		var post = Assert.Single(Twitter.Posts);
		Assert.Equal(("My new style!", (215, 320)), (post.Text, Size(post.Image)));
		Assert.Equal(("Shared.", "bg_2", 0), (Label("Label_Tost"), Img("mSreenBg"), Find("mSreenBg").transform.childCount));
	}

	[Fact]
	public void ShareAfterAFailedLoginStillPosts()
	{
		ToDressing("card2");
		// Offline, the stubbed login fails, so nothing is posted and no toast appears.
		Application.internetReachability = NetworkReachability.NotReachable;
		Do("click btn_Share", "wait 1");
		Assert.Equal((0, ""), (Twitter.Posts.Count, Label("Label_Tost")));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Back online, the next share logs in again and posts, so the failed attempt leaves
		// nothing that blocks it.
		Do("click btn_Share", "wait 1");
		Assert.Equal((1, "Shared."), (Twitter.Posts.Count, Label("Label_Tost")));
	}
}
