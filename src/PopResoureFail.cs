/*
 * Popup that opens with PopAni and closes on any button without sending a message.
 */
using com.ootii.Messages;
using UnityEngine;

public class PopResoureFail : BCLayer {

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
        EndLayer();
    }

}
