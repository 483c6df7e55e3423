/*
 * Confirmation popup for resetting the outfit: btn_delete broadcasts style_delete, which
 * Decorate.StyleReset handles, and any button closes the popup with a click sound.
 */
using com.ootii.Messages;
using UnityEngine;
using Day7SDK;

public class PopDelete : BCLayer
{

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

    public void OnClick(GameObject _button)
    {
        if (_button.name == "btn_delete")
        {
            MessageDispatcher.SendMessage("style_delete", 0f);
        }
        SoundManager.Instance.SoundPlay(SoundManager.SOUND_TYPE.effect, "Se_Button");
        EndLayer();
    }
}
