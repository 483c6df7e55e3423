/*
 * Confirmation popup: btn_iden broadcasts resource and every button closes it. Unlike the other
 * popups, it plays no click sound.
 */
using com.ootii.Messages;
using UnityEngine;
using Day7SDK;

public class PopResoure : BCLayer {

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
        if (_button.name == "btn_iden")
        {
            MessageDispatcher.SendMessage("resource", 0f);
        }

        EndLayer();
    }
}
