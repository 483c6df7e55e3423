/*
 * Dispatches UI button clicks by the clicked object's name. Only a click on btn_back does
 * anything: it plays the InGameAni_Decorate2 clip on mAnimation.
 */
using UnityEngine;

public class Album : MonoBehaviour
{
    public Animation mAnimation;

    void Start()
    {

    }

    public void OnClick(GameObject _button)
    {
        if(_button.name.Equals("btn_back"))
        {
            mAnimation.Play("InGameAni_Decorate2");
        }
        else if(_button.name.Equals("btn_Save"))
        {

        }
        else if(_button.name.Equals("btn_Delete"))
        {

        }
        else if (_button.name.Equals("btn_Load"))
        {

        }
    }
}
