/*
 * Sets up one item icon from an ItemData and the current CharData. The icon is checked when the
 * item is worn or is the saved background, and locked unless the item is free or unlocked. A click
 * broadcasts the item on "BGnumber" for category 7 and on "Item_number" otherwise.
 */
using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class PreItemCard : MonoBehaviour {

	public GameObject spCheck;
	public GameObject spLock;
	public UI2DSprite spIcon;

	ItemData mItemData;

	public void OnClick() {


		if(mItemData.Category == 7)
			MessageDispatcher.SendMessageData("BGnumber", mItemData);
		else
			MessageDispatcher.SendMessageData("Item_number", mItemData);

	}
	public void ItemSetting(ItemData itemData, CharData mCharData) {
		mItemData = itemData;

		Sprite sp;
		// Sprites are cached in mSpriteImg by image name. A miss loads the sprite from Resources
		// by key and name and caches the result, even if the load returned null.
		if(AssetBundleManager.Instance.mSpriteImg.ContainsKey(itemData.ImageName)) {
			sp = AssetBundleManager.Instance.mSpriteImg[itemData.ImageName];
		}
		else {
			sp = Resources.Load(string.Format("AssetsBundle/Item/{0}/{1}", itemData.Key, itemData.ImageName), typeof(Sprite)) as Sprite;
			AssetBundleManager.Instance.mSpriteImg.Add(itemData.ImageName, sp);
		}

		spIcon.sprite2D = sp;
		if(itemData.Category == 7) {
			// Category 7 is compared with the background saved for this character, which defaults
			// to "bg_1".
			if(Prefs.GetString(string.Format("BG_{0}", mCharData.Key),"bg_1") == itemData.ImageName)
				spCheck.SetActive(true);
			else
				spCheck.SetActive(false);
		}
		else {
			spCheck.SetActive(false);
			switch(itemData.Category) {
			case 0:
				if(itemData.ImageName == mCharData.Hair) {
					spCheck.SetActive(true);
				}
				break;
			case 1:
				if(itemData.ImageName == mCharData.Face) {
					spCheck.SetActive(true);
				}
				break;
			case 2:
				// Accessories match in any of the four slots.
				if(itemData.ImageName == mCharData.Acc1) {
					spCheck.SetActive(true);
				}
				if(itemData.ImageName == mCharData.Acc2) {
					spCheck.SetActive(true);
				}
				if(itemData.ImageName == mCharData.Acc3) {
					spCheck.SetActive(true);
				}
				if(itemData.ImageName == mCharData.Acc4) {
					spCheck.SetActive(true);
				}
				break;
			case 3:
				if(itemData.ImageName == mCharData.Outer) {
					spCheck.SetActive(true);
				}
				break;
			case 4:
				if(itemData.ImageName == mCharData.Top) {
					spCheck.SetActive(true);
				}
				break;
			case 5:
				if(itemData.ImageName == mCharData.Bottom) {
					spCheck.SetActive(true);
				}
				break;
			case 6:
				if(itemData.ImageName == mCharData.Set) {
					spCheck.SetActive(true);
				}
				break;
			}
		}

		if(BaseScene.TEST)
			spLock.SetActive(false);
		else{
			// A Video of "0" means always unlocked. Any other item stays locked until the pref
			// named after its image is set false, since that pref defaults to true.
			if(itemData.Video=="0")
				spLock.SetActive(false);
			else
				spLock.SetActive(Prefs.GetBool(itemData.ImageName, true));
		}
	}
}
