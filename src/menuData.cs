/*
 * Holds one menu's ID, title, screen rectangle and visibility flag; the parameterless constructor
 * gives ID 0, an empty title, a zero rectangle and visible.
 */
using UnityEngine;

public class menuData
{
	public string menuTitle = string.Empty;
	public int menuID;
	public Rect menuRect;
	public bool Visible = true;

	public menuData()
	{
		menuID = 0;
		menuTitle = string.Empty;
		menuRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		Visible = true;
	}

	public menuData(int id, string title, Rect rc, bool vis)
	{
		menuID = id;
		menuTitle = title;
		menuRect = rc;
		Visible = vis;
	}

	public void setVisible(bool vis)
	{
		Visible = vis;
	}
}
