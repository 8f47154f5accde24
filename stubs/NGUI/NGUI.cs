// Stand-in for the NGUI 2 widgets (not to be had here): the members the game calls, holding their state
// plainly. Nothing is drawn; the example's `show` reads these fields.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UIFilledSprite : UISprite { }

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
}

public class UIAnchor : MonoBehaviour { }

/// <summary>A scroll view: while pressed, a drag moves the panel and its clip the other way.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	bool m_pressed;

	public void Press(bool pressed) { m_pressed = pressed; }

	public void Drag(Vector2 delta)
	{
		if (!m_pressed) return;
		transform.localPosition = transform.localPosition + delta;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipRange = new Vector4(panel.clipRange.x - delta.x, panel.clipRange.y - delta.y, panel.clipRange.z, panel.clipRange.w);
	}
}

/// <summary>The camera that hands touches and clicks to the widgets.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	void Awake() { currentCamera = GetComponent<Camera>(); }
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActiveRecursively(state); }
}
