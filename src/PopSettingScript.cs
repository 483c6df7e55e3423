/*
 * Settings popup that edits the stored first and second names and the BGM and effect volumes. The
 * names load from Prefs each time the popup is enabled and are saved only through btn_iden, which
 * also broadcasts name_change.
 */
using com.ootii.Messages;
using UnityEngine;
using Day7SDK;

public class PopSettingScript : BCLayer
{
	public UILabel Label_firstTitle;
	public UILabel Label_SeconTitle;

	public UILabel Label_firstName;
	public UILabel Label_SecondName;

	public GameObject[] mBgm_Gauge;
	public GameObject[] mEffect_Gauge;

	public override void StartLayer()
	{
		base.StartLayer();
		this.gameObject.SetActive(true);
		this.gameObject.GetComponent<Animation>().Play("PopAni");
	}

	public override void EndLayer()
	{
		base.EndLayer();
		this.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// Reloading on every enable discards edits that were left unconfirmed.
		Label_firstName.text = Prefs.GetString(Prefs.FIRST_NAME, string.Empty);
		Label_SecondName.text = Prefs.GetString(Prefs.SECOND_NAME, string.Empty);
	}

	void Start()
	{
		if (BaseScene.LANGUAGE_TYPE == "EN")
		{
			Label_firstTitle.text = Localization.Get("Text_1_3");
			Label_SeconTitle.text = Localization.Get("Text_1_2");
		}
		else
		{
			Label_firstTitle.text = Localization.Get("Text_1_2");
			Label_SeconTitle.text = Localization.Get("Text_1_3");
		}

		// An empty string changes nothing, so these calls just apply the stored volumes and draw
		// both gauges.
		SoundVloum(0, string.Empty);
		SoundVloum(1, string.Empty);
	}

	public void OnClick(GameObject _button)
	{
		if (_button.name == "btn_iden")
		{
			// Both names must be non-empty; otherwise a toast appears and the popup stays open.
			if (Label_firstName.text.Length == 0 || Label_SecondName.text.Length == 0)
			{
				MessageDispatcher.SendMessageData("tost_mes", Localization.Get("Text_1_33"), 0f);
				return;
			}
			Prefs.SetString(Prefs.FIRST_NAME, Label_firstName.text);
			Prefs.SetString(Prefs.SECOND_NAME, Label_SecondName.text);
			MessageDispatcher.SendMessage("name_change", 0f);
			EndLayer();
		}
		else if (_button.name == "btn_minus_bgm")
		{
			SoundVloum(0, "Down");
		}
		else if (_button.name == "btn_plus_bgm")
		{
			SoundVloum(0, "Up");
		}
		else if (_button.name == "btn_minus_effect")
		{
			SoundVloum(1, "Down");
		}
		else if (_button.name == "btn_plus_effect")
		{
			SoundVloum(1, "Up");
		}

		SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
	}

	/// <summary>
	/// type 0 means BGM and any other value means effect. BGM moves in steps of 0.1 within 0 to 0.5
	/// and lights (int)(v*10) segments, so 0.3 lights 3. Effect moves in steps of 0.2 within 0 to 1
	/// and lights (int)(v/2*10), so 0.6 lights 3.
	/// </summary>
	public void SoundVloum(int type, string UpDown)
	{
		if (type == 0)
		{
			float mBgmVolum = Prefs.GetFloat(Prefs.BGM_VOLUME, 0.5f);

			if (UpDown == "Up")
			{
				if (mBgmVolum < 0.5f)
					mBgmVolum += 0.1f;
			}
			else if (UpDown == "Down")
			{
				if (mBgmVolum > 0.0f)
					mBgmVolum -= 0.1f;
			}
			// Rounding to one decimal keeps repeated float steps on exact tenths, which matters
			// because the gauge count truncates.
			mBgmVolum = (float)System.Math.Round(mBgmVolum, 1);
			Prefs.SetFloat(Prefs.BGM_VOLUME, mBgmVolum);

			SoundManager.Instance.SoundVolumSetting("BGM", mBgmVolum);
			int num = (int)(mBgmVolum * 10);
			for (int i = 0; i < mBgm_Gauge.Length; i++)
			{
				mBgm_Gauge[i].SetActive(false);
				if (num > i)
					mBgm_Gauge[i].SetActive(true);
			}
		}
		else
		{
			float mEffectVolum = Prefs.GetFloat(Prefs.EFFECT_VOLUME, 1f);

			if (UpDown == "Up")
			{
				if (mEffectVolum < 1.0f)
					mEffectVolum += 0.2f;
			}
			else if (UpDown == "Down")
			{
				if (mEffectVolum > 0.0f)
					mEffectVolum -= 0.2f;
			}

			mEffectVolum = (float)System.Math.Round(mEffectVolum, 1);
			Prefs.SetFloat(Prefs.EFFECT_VOLUME, mEffectVolum);

			SoundManager.Instance.SoundVolumSetting("EFFECT", mEffectVolum);
			int num = (int)((mEffectVolum / 2) * 10);
			for (int i = 0; i < mEffect_Gauge.Length; i++)
			{
				mEffect_Gauge[i].SetActive(false);
				if (num > i)
					mEffect_Gauge[i].SetActive(true);
			}
		}
	}
}
