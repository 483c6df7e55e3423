using UnityEngine;
using Day7SDK;
using com.ootii.Messages;

public class PreCharacter : MonoBehaviour
{
	public UI2DSprite spBase;
	public UI2DSprite spBody;
	public UI2DSprite spHair;
	public UI2DSprite spHairBack;
	public UI2DSprite spFace;
	public UI2DSprite spEyebrow;
	public UI2DSprite spAcc1;
	public UI2DSprite spAcc2;
	public UI2DSprite spAcc3;
	public UI2DSprite spAcc4;
	public UI2DSprite spOuter;
	public UI2DSprite spOuterBack;
	public UI2DSprite spTop;
	public UI2DSprite spBottom;
	public UI2DSprite spSet;
	public UI2DSprite spSub1;
	public UI2DSprite spSub2;
	public UI2DSprite spSub3;
	public UI2DSprite spSub4;

	public MessageScript mMessage;

	CharData mCharData;

	void OnEnable()
	{
		MessageDispatcher.AddListener("character_number", OnItemChoice, true);
	}

	void OnDisable()
	{
		MessageDispatcher.RemoveListener("character_number", OnItemChoice);
	}

	// The character data.Key (or key when data is null), in its saved outfit.
	public void StyleSetting(GetXmlData.CharacterData data, string key)
	{
		mCharData = GameDBDataManager.Instance.GetCharacterData(data != null ? data.Key : key);
		StyleDraw();
	}

	// An album outfit, drawn without saving it.
	public void StyleSetting(CharData charData)
	{
		mCharData = charData;
		StyleDraw();
	}

	public void OnItemChoice(IMessage rMessage)
	{
		ItemData itemData = (ItemData)rMessage.Data;

		switch (itemData.Category)
		{
			case 0:
				mCharData.Hair = itemData.ImageName;
				mCharData.HairBack = itemData.ImageSub1;
				break;
			case 1:
				mCharData.Face = itemData.ImageName;
				mCharData.Eyebrow = itemData.ImageSub1;
				break;
			case 2:
				if (itemData.Type == 1)
					mCharData.Acc1 = itemData.ImageName;
				else if (itemData.Type == 2)
					mCharData.Acc2 = itemData.ImageName;
				else if (itemData.Type == 3)
					mCharData.Acc3 = itemData.ImageName;
				else if (itemData.Type == 4)
					mCharData.Acc4 = itemData.ImageName;
				break;
			case 3:
				mCharData.Outer = itemData.ImageName;
				mCharData.OuterBack = itemData.ImageSub1;
				break;
			case 4:
			case 5:
				if (itemData.Category == 4)
					mCharData.Top = itemData.ImageName;
				else
					mCharData.Bottom = itemData.ImageName;
				mCharData.Set = string.Empty;
				mCharData.Sub1 = string.Empty;
				mCharData.Sub2 = string.Empty;
				mCharData.Sub3 = string.Empty;
				break;
			case 6:
				mCharData.Set = itemData.ImageName;
				mCharData.Sub1 = itemData.ImageSub1;
				mCharData.Sub2 = itemData.ImageSub2;
				mCharData.Sub3 = itemData.ImageSub3;
				mCharData.Top = string.Empty;
				mCharData.Bottom = string.Empty;
				break;
		}

		GameDBDataManager.Instance.DataUpdate(mCharData);
		StyleDraw();
	}

	void StyleDraw()
	{
		spBase.gameObject.SetActive(mCharData.Base == "true");
		LayerDraw(spBody, mCharData.Body);
		LayerDraw(spHair, mCharData.Hair);
		LayerDraw(spHairBack, mCharData.HairBack);
		LayerDraw(spFace, mCharData.Face);
		LayerDraw(spEyebrow, mCharData.Eyebrow);
		LayerDraw(spAcc1, mCharData.Acc1);
		LayerDraw(spAcc2, mCharData.Acc2);
		LayerDraw(spAcc3, mCharData.Acc3);
		LayerDraw(spAcc4, mCharData.Acc4);
		LayerDraw(spOuter, mCharData.Outer);
		LayerDraw(spOuterBack, mCharData.OuterBack);
		LayerDraw(spTop, mCharData.Top);
		LayerDraw(spBottom, mCharData.Bottom);
		LayerDraw(spSet, mCharData.Set);
		LayerDraw(spSub1, mCharData.Sub1);
		LayerDraw(spSub2, mCharData.Sub2);
		LayerDraw(spSub3, mCharData.Sub3);
		LayerDraw(spSub4, mCharData.Sub4);
	}

	// Shows the sprite named by the slot from the character's bundle; an empty slot hides its layer.
	void LayerDraw(UI2DSprite layer, string spriteName)
	{
		bool show = spriteName.Length > 0;
		layer.gameObject.SetActive(show);
		if (show)
			layer.sprite2D = AssetBundleManager.Instance.getObject(string.Format("{0}.assetBundle", mCharData.Key), spriteName, typeof(Sprite)) as Sprite;
	}

	// Places it by SmallPos ("x,y") and SmallSize.
	public void CharacterPos(GetXmlData.CharacterData data)
	{
		string[] pos = data.SmallPos.Split(',');
		float size = float.Parse(data.SmallSize);
		transform.localPosition = new Vector3(float.Parse(pos[0]), float.Parse(pos[1]), 0);
		transform.localScale = new Vector3(size, size, 1);
	}

	public void ScreenCharacterPos(GetXmlData.CharacterData data)
	{
		CharacterPos(data);
	}

	public void MessageInit(string key)
	{
		mMessage.MessageStart(key);
	}

	public void MesBoxClose()
	{
		mMessage.MesBoxClose();
	}

	// Gives the character its starting outfit, saved and drawn.
	void StyleReset(string key)
	{
		mCharData = new CharData();
		mCharData.Key = key;
		GameDBDataManager.Instance.DataUpdate(mCharData);
		StyleDraw();
	}

	public void RentalShopReset() { StyleReset("RentalShop"); }
	public void Iljin2Reset() { StyleReset("iljin2"); }
	public void UniversityReset() { StyleReset("University"); }
	public void PhysicalReset() { StyleReset("Physical"); }
	public void CheonghakReset() { StyleReset("Cheonghak"); }
	public void VoiceReset() { StyleReset("Voice"); }
	public void DeoksoonReset() { StyleReset("Deoksoon"); }
	public void CompanyLoveReset() { StyleReset("CompanyLove"); }
	public void BrotherFriendReset() { StyleReset("BrotherFriend"); }
	public void LoveSuccessPackageReset() { StyleReset("LoveSuccessPackage"); }
	public void SideEffectReset() { StyleReset("SideEffect"); }
	public void DetectiveReset() { StyleReset("Detective"); }
	public void SafeReturnReset() { StyleReset("SafeReturn"); }
	public void GirlFeelingReset() { StyleReset("GirlFeeling"); }
	public void UnderCoverReset() { StyleReset("UnderCover"); }
	public void MemoryTalkReset() { StyleReset("MemoryTalk"); }
}
