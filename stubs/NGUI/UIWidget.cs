// Stand-in for NGUI's widgets and panel: UIWidget (colour, alpha, size, pivot and the rectangle
// it covers), UILabel (text), UISprite (fill), UITexture (texture) and UIPanel (alpha). Plain data
// holders: nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot rawPivot = Pivot.Center;
	public int width = 100, height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }

	// The rectangle the widget covers in its own space (left, bottom, right, top), placed by its pivot.
	public Vector4 drawingDimensions
	{
		get
		{
			float px = (int)rawPivot % 3 * 0.5f, py = 1f - (int)rawPivot / 3 * 0.5f;
			return new Vector4(-px * width, -py * height, (1f - px) * width, (1f - py) * height);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	// Nothing is drawn, so there is nothing to rebuild.
	public void Refresh () {}
}
