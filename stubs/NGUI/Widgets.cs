// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite), UIPanel and UIProgressBar / UISlider:
// they hold what the game sets and reads; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// As NGUI's: whole-unit position and a unit scale. There is no atlas art, so the size stays as set.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), (float)System.Math.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(ls.x < 0f ? -1f : 1f, ls.y < 0f ? -1f : 1f, 1f);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; }
	}
}

public class UISlider : UIProgressBar
{
}
