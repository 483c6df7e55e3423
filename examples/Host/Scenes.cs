// The host's scene builders: each scene and the character prefab as the game's scene files would hold them.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	static class Scenes
	{
		public static void Register()
		{
			SceneManager.Register("BaseScene", BuildBase);
			SceneManager.Register("LogoScene", BuildLogo);
			SceneManager.Register("PermissionScene", BuildPermission);
			SceneManager.Register("MainScene", BuildMain);
			SceneManager.Register("GameScene", BuildGame);
			SceneManager.Register("SaveScene", BuildSave);
			SceneManager.Register("StoryScene", BuildStory);
			foreach (string k in Strings.AssetFileName_KR.Select(f => f.Replace(".assetBundle", "")).Where(k => k != "BG"))
				Resources.Register("Prefab/Character/Prefab" + k, GameObject.Prefab("Prefab" + k, BuildCharacter));
			var st = ScriptableObject.CreateInstance<Day7SDKAndroidSettings>();
			st.OfferwallAdpopcornNotiPopup = st.OfferwallAdpopcornLiveOps = true;
			st.OfferwallAdpopcornNotiPopupKey = "notice";
			st.VideoAdKey = "video-ad";
			Resources.Register("Day7SDKAndroidSettings", st);
		}

		static GameObject Go(string name, Component parent, bool active = true)
		{
			var g = new GameObject(name);
			if (parent) g.transform.SetParent(parent.transform);
			if (!active) g.SetActive(false);
			return g;
		}

		static T Add<T>(string name, Component parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();
		static UILabel Label(string name, Component p) => Add<UILabel>(name, p);
		static UI2DSprite Img(string name, Component p) => Add<UI2DSprite>(name, p);

		// mark: a plain mark (check, lock, gauge) whose sprite is named after it.
		static GameObject Spr(string name, Component p, bool mark = false)
		{
			var s = Add<UISprite>(name, p);
			if (mark) s.spriteName = name;
			return s.gameObject;
		}

		static GameObject Btn(string name, Component p, Component target, string fn = "OnClick")
		{
			var m = Add<UIButtonMessage>(name, p);
			m.target = target.gameObject;
			m.functionName = fn;
			return m.gameObject;
		}

		// Each clip: "Name [length [Function@time ...]]".
		static Animation Anim(GameObject g, params string[] clips)
		{
			var a = g.AddComponent<Animation>();
			foreach (string[] p in clips.Select(c => c.Split(' ')))
			{
				var clip = new AnimationClip { length = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 0.5f };
				foreach (string[] e in p.Skip(2).Select(e => e.Split('@')))
					clip.AddEvent(new AnimationEvent { functionName = e[0], time = float.Parse(e[1], CultureInfo.InvariantCulture) });
				a.AddClip(clip, p[0]);
			}
			return a;
		}

		static T Pop<T>(string name, Component p) where T : BCLayer
		{
			var l = Add<T>(name, p, false);
			Anim(l.gameObject, "PopAni");
			return l;
		}

		static CUIListView List(string name, Component p, string item, Action<GameObject> build)
		{
			var l = Add<CUIListView>(name, p);
			l.itemPrefab = GameObject.Prefab(item, () => { var g = new GameObject(item); build(g); return g; });
			return l;
		}

		static screenShot Shot(Component p)
		{
			var s = Add<screenShot>("screenShot", p);
			s.gameObject.AddComponent<Camera>();
			s.gameObject.AddComponent<BoxCollider>().size = new Vector3(215, 320, 1);
			return s;
		}

		static void BuildBase()
		{
			var b = Add<BaseScene>("BaseScene", null);
			var cur = Go("ChangeBG", b, false);
			cur.AddComponent<ChangeAlphaBg>().mChangeBg = b.mChangeBG = cur;
			b.mChangeAni = Anim(cur, "ChangeSceneAni_In 0.3", "ChangeSceneAni_out 0.3 AnimationEnd@0.3");
			var tost = Go("Tost", b);
			b.mTostAni = Anim(tost, "TostAni 2");
			b.Label_Tost = Label("Label_Tost", tost.transform);
			var ad = Add<AdMobManager>("AdMobManager", null);
			ad.android_banner_id = "android-banner";
			ad.android_interstitial_id = "android-interstitial";
			Add<CouponID>("CouponID", null).packageName = Application.identifier;
			Add<Day7InappManager>("Day7InappManager", null).AndroidBase64PublicKey = "android-billing-key";
			foreach (Type t in new[] { typeof(Day7VideoAdManager), typeof(Day7OfferwallAds), typeof(SoundManager), typeof(RewardSample),
				typeof(CloudSaveManager), typeof(TwitterManager), typeof(InstagramManager) })
				new GameObject(t.Name).AddComponent(t);
		}

		static void BuildLogo()
		{
			var s = Add<LogoScene>("LogoScene", null);
			s.mAni = Anim(Go("Logo", s), "LogoAni 2");
			s.mPopup = Go("Popup", s, false);
			Anim(s.mPopup, "PopAni");
			s.Label_mes = Label("Label_mes", s.mPopup.transform);
			Btn("btn_iden", s.mPopup.transform, s);
		}

		static void BuildPermission()
		{
			var s = Add<PermissionScene>("PermissionScene", null);
			Btn("btn_touch", s, s, "OnClicked");
			Btn("sp_title", s, s, "OnClicked");
			s.mPopup = Go("Popup", s, false);
			Btn("btn_start", s.mPopup.transform, s, "OnClicked");
		}

		static void BuildMain()
		{
			var s = Add<MainScene>("MainScene", null);
			s.mMainAni = Anim(Go("Main", s), "MainAni");
			s.mMainCloudAni = Anim(Go("Cloud", s), "MainCloudAni");
			s.mbtnStart = Btn("btn_start", s, s);
			var res = Go("Resource", s, false);
			s.mResoureAni = Anim(res, "ResoureAni");
			s.Slider = Add<UISlider>("Slider", res.transform);
			s.Label_persent = Label("Label_persent", res.transform);
			var n = Pop<PopNameScript>("PopName", s);
			n.Label_firstTitle = Label("Label_firstTitle", n);
			n.Label_SeconTitle = Label("Label_SeconTitle", n);
			n.Label_firstName = Label("Label_firstName", n);
			n.Label_SecondName = Label("Label_SecondName", n);
			Btn("btn_iden", n, n);
			s.mPopName = n.gameObject;
			var r = Pop<PopResoure>("PopResource", s);
			Btn("btn_iden", r, r);
			Btn("btn_cancel", r, r);
			s.mPopResource = r.gameObject;
			var f = Pop<PopResoureFail>("PopResourceFail", s);
			Btn("btn_iden", f, f);
			s.mPopResourceFail = f.gameObject;
		}

		static void BuildGame()
		{
			var g = Add<GameScene>("GameScene", null);
			var cc = Add<CharacterChoice>("CharacterChoice", g);
			var d = cc.mDecorate = Add<Decorate>("Decorate", g);
			cc.mAnimation = d.mAnimation = Anim(cc.gameObject, "InGameAni_CharChoic 0.5 CatagorySetting@0.5",
				"InGameAni_Decorate", "InGameAni_FullScreen", "InGameAni_FullScreenOut");
			cc.spBG = d.spBG = Img("spBG", cc);
			cc.spBG_back = Img("spBG_back", cc);
			var ob = Add<obCharacterScript>("obCharacter", cc);
			ob.mCharacterChoice = cc;
			cc.obCharacter = ob.gameObject;
			cc.mCharChangAni = Anim(ob.gameObject, "CharacterChangeAni 0.3 ChangeAniEnd@0.3");
			var cm = cc.mCharacterManager = Add<CharacterManager>("CharacterManager", cc);
			cm.mPoolObject = cm.gameObject.AddComponent<PoolObject>();
			cc.mListView = List("CardList", cc, "card", o =>
			{
				var c = o.AddComponent<PreChiceCard>();
				c.spCard = Spr("spCard", c).GetComponent<UISprite>();
				c.ChoiceCheck = Spr("ChoiceCheck", c, true);
			});
			cc.mBanner1 = Img("mBanner1", cc);
			cc.mBannerTitle1 = Img("mBannerTitle1", cc);
			cc.Label_Name = Label("Label_Name", cc);
			cc.Label_Age = Label("Label_Age", cc);
			cc.Label_Ex = Label("Label_Ex", cc);
			cc.btn_GameURL1 = Btn("btn_GameURL", cc, cc);
			Btn("btn_home", cc, cc);
			var ds = Btn("btn_decorateStart", cc, cc);
			cc.btn_decorateStart = ds.AddComponent<UIButton>();
			cc.Label_btn = Label("Label_btn", ds.transform);

			cc.mBanner2 = Img("mBanner2", d);
			cc.mBannerTitle2 = Img("mBannerTitle2", d);
			cc.btn_GameURL2 = Btn("btn_GameURL", d, cc);
			d.mListView = List("ItemList", d, "item", o =>
			{
				var c = o.AddComponent<PreItemCard>();
				c.spIcon = Img("spIcon", c);
				c.spCheck = Spr("spCheck", c, true);
				c.spLock = Spr("spLock", c, true);
			});
			d.mScrollView = d.mListView.gameObject.AddComponent<UIScrollView>();
			d.mFullSceenAni = Anim(Go("FullScreen", d), "FullAni_in", "FullAni_Out");
			d.mCatagoryBtn = new GameObject[8];
			d.mCatagoryChoice = new GameObject[8];
			for (int i = 0; i < 8; i++)
			{
				var b = d.mCatagoryBtn[i] = Btn("btn_list" + i, d, d, "OnClickList");
				var c = d.mCatagoryChoice[i] = Go("choice" + i, b.transform, false);
				foreach (var o in new[] { b, c })
				{
					Spr("sp_icon", o.transform);
					Label("Label_name", o.transform);
				}
			}
			foreach (string n in new[] { "btn_back", "btn_FullScreen", "btn_fullSceenX", "btn_Save" })
				Btn(n, d, d);
			var talk = Btn("btn_talk", d, d);
			d.BtnMes = talk.AddComponent<UIButton>();
			d.spMes = Spr("spMes", talk.transform).GetComponent<UISprite>();

			foreach (string n in new[] { "btn_setting", "btn_delete", "btn_Share" })
				Btn(n, g, g);
			var ps = Pop<PopSettingScript>("PopSetting", g);
			ps.Label_firstTitle = Label("Label_firstTitle", ps);
			ps.Label_SeconTitle = Label("Label_SeconTitle", ps);
			ps.Label_firstName = Label("Label_firstName", ps);
			ps.Label_SecondName = Label("Label_SecondName", ps);
			ps.mBgm_Gauge = Enumerable.Range(0, 5).Select(i => Spr("bgm_gauge" + i, ps, true)).ToArray();
			ps.mEffect_Gauge = Enumerable.Range(0, 5).Select(i => Spr("effect_gauge" + i, ps, true)).ToArray();
			foreach (string n in new[] { "btn_iden", "btn_minus_bgm", "btn_plus_bgm", "btn_minus_effect", "btn_plus_effect" })
				Btn(n, ps, ps);
			g.mPopSetting = ps;
			var pd = Pop<PopDelete>("PopDelete", g);
			Btn("btn_delete", pd, pd);
			Btn("btn_cancel", pd, pd);
			g.mPopDelete = pd;
			g.mSreenBg = Img("mSreenBg", g.mScreenshot = Shot(g)).gameObject;
		}

		static void BuildSave()
		{
			var s = Add<SaveScene>("SaveScene", null);
			s.spBG_Back = Img("spBG_Back", s);
			s.spBG = Img("spBG", s);
			s.obCharacter = Go("obCharacter", s);
			s.mChangeAni = Anim(s.obCharacter, "AlbumChangeAni");
			s.mListView = List("SlotList", s, "slot", o =>
			{
				var c = o.AddComponent<PreSaveCard>();
				c.spCard = Img("spCard", c);
				c.ChoiceCheck = Spr("ChoiceCheck", c, true);
				c.spLock = Spr("spLock", c, true);
				c.Label_slot = Label("Label_slot", c);
			});
			Btn("btn_back", s, s);
			s.btnLoad = Btn("btn_Load", s, s);
			s.btnDelete = Btn("btn_Delete", s, s);
			s.btnSave = Btn("btn_Save", s, s);
			s.obScreen = Go("obScreen", s, false);
			s.obScreenChar = Img("obScreenChar", s.mScreenshot = Shot(s.obScreen.transform)).gameObject;
			var pa = Pop<PopAlbum>("PopAlbum", s);
			pa.Label_ment = Label("Label_ment", pa);
			pa.Label_btn = Label("Label_btn", pa);
			Btn("btn_iden", pa, pa);
			Btn("btn_cancel", pa, pa);
			s.mPopup = pa.gameObject;
		}

		static void BuildStory()
		{
			var s = Add<StoryScene>("StoryScene", null);
			s.mAlpha = Anim(s.gameObject, "StoryAlphaAni 1 BgChange@0.5 AnimationEnd@1");
			s.BG = Img("BG", s);
			s.mCharacter = Go("mCharacter", s, false);
			s.mCharacterMan = Img("mCharacterMan", s);
			var box = Btn("mesBox", s, s).transform;
			s.Label_name = Label("Label_name", box);
			s.Label_mes = Label("Label_mes", box);
			s.mIconAni = Anim(Go("NextIcon", box), "NextIconAni");
			var ban = Go("Banner", s).transform;
			s.mBannerAni = Anim(ban.gameObject, "BannerAni");
			s.mBanner = Img("mBanner", ban);
			s.mBannerTitle = Img("mBannerTitle", ban);
			Btn("btn_url", ban, s);
			Btn("btn_end", ban, s);
		}

		static GameObject BuildCharacter()
		{
			var root = new GameObject("Character");
			var pc = root.AddComponent<PreCharacter>();
			foreach (var f in typeof(PreCharacter).GetFields().Where(f => f.FieldType == typeof(UI2DSprite)))
				f.SetValue(pc, Img(f.Name, pc));
			var m = pc.mMessage = Add<MessageScript>("MessageBox", pc);
			m.gameObject.AddComponent<AnimatedAlpha>();
			m.mMesAni = Anim(m.gameObject, "MesBoxAni", "MesAni_out");
			m.Label_Mes = Label("Label_Mes", m);
			m.btn_x = Btn("btn_x", m, m).AddComponent<UIButton>();
			m.btn_change = Btn("btn_change", m, m).AddComponent<UIButton>();
			return root;
		}
	}
}
