/*
 * Shows one album slot: a null sprite renders it as a locked empty slot labelled with its number,
 * otherwise the picture is shown. A click broadcasts the index as "Album_number".
 */
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class PreSaveCard : MonoBehaviour {

	public UI2DSprite spCard;
	public GameObject ChoiceCheck;
	public GameObject spLock;
	public UILabel Label_slot;
    
    int mIndex;

	public void AlbumSetting(int index, Sprite sprite) {
		mIndex = index;

        if(sprite == null)
        {
            spLock.SetActive(true);
            ChoiceCheck.SetActive(false);
            spCard.gameObject.SetActive(false);
            // The label is 1-based, so index 0 reads as slot 1.
            Label_slot.text = string.Format(Localization.Get("Text_1_28"), index + 1);
        }
        else
        {
            spLock.SetActive(false);
            spCard.gameObject.SetActive(true);
            spCard.sprite2D = sprite;
        }
	}

	public void OnChoiceCheck(bool check) {
		ChoiceCheck.SetActive(check);
	}

	public void OnClick() {
		MessageDispatcher.SendMessageData("Album_number", mIndex);

	}
}
