/*
 * Shows one choice card with a sprite name and check mark; a click broadcasts its stored index as
 * a "card_number" message.
 */
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class PreChiceCard : MonoBehaviour {
	public UISprite spCard;
	public GameObject ChoiceCheck;

	int mIndex;

	public void CardSetting(int index, string imgName) {
		mIndex = index;
		spCard.spriteName = imgName;

	}

	public void OnChoiceCheck(bool check) {
		ChoiceCheck.SetActive(check);
	}

	public void OnClick() {
		MessageDispatcher.SendMessageData("card_number", mIndex);

	}
}
