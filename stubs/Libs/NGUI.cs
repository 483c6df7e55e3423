// Stand-in for the NGUI widgets the game uses: plain components that hold what they would show (no renderer).
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; }

public class UISprite : MonoBehaviour { public string spriteName; }

public class UI2DSprite : MonoBehaviour
{
	public Sprite sprite2D;

	// Sizes the widget to its sprite: nothing to size without a renderer.
	public void MakePixelPerfect() { }
}

public class UIButton : MonoBehaviour { public string normalSprite; }

public class UIScrollView : MonoBehaviour { }

public class UIGrid : MonoBehaviour { }

public class UISlider : MonoBehaviour { public float value; }

public class AnimatedAlpha : MonoBehaviour { public float alpha; }

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// A disabled UIButton on the same object takes no taps, as NGUI's button does.
	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.enabled) return;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
