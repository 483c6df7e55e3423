/*
 * Shows a random line from GetXmlData.Instance.mMesData in a popup driven by a one-second timer,
 * with the player's name in place of "@". MessageStart starts the timer, and Decorate's toggle
 * reaches this class through message_in and message_out.
 */
using com.ootii.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;

public class MessageScript : MonoBehaviour
{
	public Animation mMesAni;
	public UILabel Label_Mes;
	public UIButton btn_x;
	public UIButton btn_change;
	bool mMesPlaying = false;
	int mCount;
	bool mInit = true;
	bool mMesOnOff = true;
	int mMesCloseCount;
	string mMessage = string.Empty;

	void OnEnable()
	{
		mMesOnOff = Prefs.GetBool(Prefs.MES_ON_OFF, true);
		MessageDispatcher.AddListener("message_in", MessageOn, true);
		MessageDispatcher.AddListener("message_out", MessageOFF, true);
	}

	void OnDisable()
	{
		mCount = 0;
		btn_x.enabled = false;
		btn_change.enabled = false;
		mMesPlaying = false;
		GetComponent<AnimatedAlpha>().alpha = 0;

		MessageDispatcher.RemoveListener("message_in", MessageOn);
		MessageDispatcher.RemoveListener("message_out", MessageOFF);
	}

	public void OnClick(GameObject _button)
	{
		if (_button.name.Equals("btn_x"))
		{
			MesBoxClose();
		}
		else if (_button.name.Equals("btn_change"))
		{
			// Draws again until the line differs from the shown one, though with a single line it
			// accepts a repeat. Resetting mMesCloseCount keeps the box up longer.
			bool continueWhile = false;
			do
			{
				int count = GetXmlData.Instance.mMesData.Count;
				int rand = Random.Range(0, count);

				if (count > 1 && mMessage == GetXmlData.Instance.mMesData[rand].Message.Replace("@", GetName()))
				{
					continueWhile = true;
				}
				else
				{
					continueWhile = false;
					mMesCloseCount = 0;
					mMessage = GetXmlData.Instance.mMesData[rand].Message.Replace("@", GetName());
					// mMessage keeps the literal "\n" so it compares equal to the raw data; only
					// the label gets real line breaks.
					Label_Mes.text = mMessage.Replace("\\n", "\n");
				}
			} while (continueWhile);
			
		}
	}

	/// <summary>
	/// The first call sets mCount to 30 so a line appears on the first tick, while later calls wait
	/// about 30 seconds. Stopping the coroutine by name first keeps a single timer running.
	/// </summary>
	public void MessageStart(string fileName)
	{
		if (mInit)
		{
			mInit = false;
			mCount = 30;
		}
		else
		{
			mCount = 0;
		}
		GetXmlData.Instance.MessageInit(fileName);
		StopCoroutine("MessageTimer");
		StartCoroutine("MessageTimer");
	}

	IEnumerator MessageTimer()
	{
		while (true)
		{
			if (mMesOnOff && mCount >= 30)
			{
				mCount = 0;
				mMesCloseCount = 0;
				int count = GetXmlData.Instance.mMesData.Count;
				int rand = Random.Range(0, count);
				mMessage = GetXmlData.Instance.mMesData[rand].Message.Replace("@", GetName());
				Label_Mes.text = mMessage.Replace("\\n", "\n");
				btn_x.enabled = true;
				btn_change.enabled = true;
				mMesPlaying = true;
				mMesAni.Play("MesBoxAni");
			}

			yield return new WaitForSeconds(1);

			// A shown box closes about four seconds after it appears: mMesCloseCount goes from 0
			// to 3 over three waits, and this check closes the box after the fourth.
			if (mMesPlaying && mMesCloseCount >= 3)
			{
				mMesCloseCount = 0;
				MesBoxClose();
			}

			mCount++;
			mMesCloseCount++;
		}
	}

	public void MessageOn(IMessage rMessage)
	{
		mMesOnOff = true;
		// Setting mCount to 30 makes a line appear on the next tick.
		mCount = 30;
	}

	public void MessageOFF(IMessage rMessage)
	{
		mMesOnOff = false;
		MesBoxClose();
	}

	public void MesBoxClose()
	{
		if(mMesPlaying)
		{
			mMesAni.Play("MesAni_out");
		}

		mCount = 0;
		btn_x.enabled = false;
		btn_change.enabled = false;
		mMesPlaying = false;
	}

	public string GetName()
	{
		string name = string.Empty;

		if (BaseScene.LANGUAGE_TYPE == "EN")
		{
			name = string.Format("{0} {1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty),
				Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
		}
		else
		{
			name = string.Format("{0}{1}", Prefs.GetString(Prefs.FIRST_NAME, string.Empty),
				Prefs.GetString(Prefs.SECOND_NAME, string.Empty));
		}

		return name;
	}

}
