// Stand-in for NGUI's UIWidget: the base of labels, sprites and textures; keeps size, colour, depth and pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(0, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(0, value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Changing the pivot moves the object so that the widget's rectangle stays where it was.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value)
			{
				return;
			}
			Vector2 before = PivotOffset(mPivot);
			Vector2 after = PivotOffset(value);
			mPivot = value;
			transform.localPosition += new Vector3((after.x - before.x) * mWidth, (after.y - before.y) * mHeight, 0f);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// Nothing is drawn, so there is nothing to rebuild.
	public void MarkAsChanged()
	{
	}

	// Where the pivot sits in the rectangle: x 0 (left) to 1 (right), y 0 (bottom) to 1 (top).
	static Vector2 PivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}
}
