// Stand-in for the NGUI widgets the game uses: plain components that hold what they would show (no renderer).
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; }

public class UISprite : MonoBehaviour { public string spriteName; }

public class UI2DSprite : MonoBehaviour
{
	public Sprite sprite2D;
	public int width, height;

	public void MakePixelPerfect()
	{
		if (sprite2D) { width = (int)sprite2D.rect.width; height = (int)sprite2D.rect.height; }
	}
}

public class UIButton : MonoBehaviour { public string normalSprite; }

public class UIScrollView : MonoBehaviour { }

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;

	public void Reposition()
	{
		for (int i = 0, n = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) transform.GetChild(i).localPosition = new Vector3(n++ * cellWidth, 0, 0);
	}
}

public class UISlider : MonoBehaviour { public float value; }

public class AnimatedAlpha : MonoBehaviour { public float alpha = 1; }

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName = "OnClick";

	// A disabled UIButton on the same object takes no taps, as NGUI's button does.
	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		if (!enabled || (button != null && !button.enabled)) return;
		(target ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
