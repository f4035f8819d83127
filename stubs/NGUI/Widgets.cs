// Stand-in for NGUI's widgets (UIWidget, UILabel, UI2DSprite, UITexture): they keep their state, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Top, Center, Bottom }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// Where the widget's own point sits in its rectangle, (0,0) bottom left to (1,1) top right.
	internal Vector2 pivotOffset
	{
		get
		{
			if (pivot == Pivot.Top) return new Vector2(0.5f, 1f);
			if (pivot == Pivot.Bottom) return new Vector2(0.5f, 0f);
			return new Vector2(0.5f, 0.5f);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
	// The filled part, kept within 0..1 as NGUI keeps it.
	float fill = 1f;
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

	// Sizes the widget to its sprite's pixels.
	public void MakePixelPerfect()
	{
		if (sprite2D == null) return;
		Rect r = sprite2D.rect;
		width = Mathf.RoundToInt(r.width);
		height = Mathf.RoundToInt(r.height);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
