// Stand-in for NGUI's UIGrid: lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	// Child i (counting active children in order) goes to cell i: along x for a horizontal grid,
	// down y for a vertical one, starting a new line after maxPerLine cells (0: one line).
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			int along = maxPerLine > 0 ? index % maxPerLine : index;
			int line = maxPerLine > 0 ? index / maxPerLine : 0;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -line * cellHeight, z)
				: new Vector3(line * cellWidth, -along * cellHeight, z);
			index++;
		}
	}
}
