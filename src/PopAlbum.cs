/*
 * Confirmation popup for album actions. popupSetting sets the text for "Load", "Delete" or "Save"
 * and stores the type, which btn_iden sends back as album_popup data. Any click plays the sound
 * and closes the popup.
 */
using com.ootii.Messages;
using UnityEngine;
using Day7SDK;

public class PopAlbum : BCLayer {
    public UILabel Label_ment;
    public UILabel Label_btn;
	string mType;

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

	public void popupSetting(string type)
	{
        mType = type;

		// Any other type string leaves the labels unchanged, but it is still stored and sent.
		if (type.Equals("Load"))
		{
            Label_ment.text = Localization.Get("Text_1_43");
            Label_btn.text = Localization.Get("Text_1_23");
        }
		else if (type.Equals("Delete"))
		{
            Label_ment.text = Localization.Get("Text_1_41");
            Label_btn.text = Localization.Get("Text_1_29");
        }
		else if (type.Equals("Save"))
		{
            Label_ment.text = Localization.Get("Text_1_42");
            Label_btn.text = Localization.Get("Text_1_22");
        }
	}

    public void OnClick(GameObject _button)
    {
        if (_button.name == "btn_iden")
        {
            MessageDispatcher.SendMessageData("album_popup", mType, 0f);
        }
        SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        EndLayer();
    }
}
