/*
 * Name entry popup. It saves the entered first and second names, which MessageScript.GetName
 * reads, and replaces the current scene with GameScene.
 */
using UnityEngine;
using com.ootii.Messages;
using Day7SDK;

public class PopNameScript : BCLayer
{
	public UILabel Label_firstTitle;
	public UILabel Label_SeconTitle;

	public UILabel Label_firstName;
	public UILabel Label_SecondName;

	// Use this for initialization
	void Start()
	{
		// Under "EN" the two title keys are swapped compared with every other language.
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
	}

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

	public void OnClick()
	{
        // Both names are required; otherwise a toast appears and nothing is saved or closed.
        if (Label_firstName.text.Length == 0 || Label_SecondName.text.Length == 0)
        {
            MessageDispatcher.SendMessageData("tost_mes", Localization.Get("Text_1_33"), 0f);
            return;
        }

        Prefs.SetString(Prefs.FIRST_NAME, Label_firstName.text);
		Prefs.SetString(Prefs.SECOND_NAME, Label_SecondName.text);

        // Hides the main ad icon before the scene is replaced.
        Day7ADLib.Instance.HideADMainIcon();
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, "GameScene", null);
        SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        EndLayer();
	}
}
