/*
 * Recycles a fixed pool of cloned views over a longer data list inside a clipped, scrolling panel.
 * Start measures the clip region and sizes the pool at the visible lines plus _exceedLineNum spare
 * lines on each side plus one. Each Update works out the first data line from how far the panel
 * has moved from its recorded start position. When that line changes, whole lines of views are
 * shifted by the pool length and rotated in _viewList so list order keeps matching screen order,
 * and then SyncDataToUI rebinds the data. SyncDataToUI also grows the pool and sizes the scroll
 * bar, and Update then drives the bar from the clip offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIViewPool<DataType> : GUIViewContainer<DataType>, IProcess
{
	protected enum Direction
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,
	};

	protected Vector2 _clippingSize;    //ClippingArea 視窗大小
	protected int     _maxLineNum;      //可顯示的多餘行數 + _numLineCanShow
	protected int     _numLineCanShow;  //可顯示的行數;
	protected int     _maxPerLine;      //每行可顯示數量

	protected Vector3 _firstPanelPosition;
	protected Vector2 _clipOffset;

	protected GameObject _scrollBarObject;
	protected UIScrollBar _scrollBar;
	/// <summary>
	/// Content length along the scroll axis minus the clip size, in the same units as cell sizes;
	/// set in SyncDataToUI.
	/// </summary>
	protected int     _maxScrollLen;            //可捲動的最大長度
	protected int     _exceedLineNum = 2;       //當超過指定行數時，開始數行數（abs(_currentStartLine - _prevStartLine)）
	/// <summary>
	/// Start line that the views were last arranged for; Update compares it with CurrentStartLine.
	/// </summary>
	protected int     _prevStartLine;           //先前行數
	protected int     _maxStartLine;

	public GameObject ScrollBar
	{
		set
		{
			_scrollBarObject = value;
			// Caches the UIScrollBar component so Update and SyncDataToUI need not look it up each
			// frame.
			_scrollBar = _scrollBarObject.GetComponent<UIScrollBar>();
		}
	}

	public virtual void Start()
	{
		try
		{
			_clippingSize = new Vector2(Panel.baseClipRegion.z, Panel.baseClipRegion.w);
			_clipOffset = Panel.clipOffset;

			if (DirectionConstriant == UIGrid.Arrangement.Vertical)
			{
				_numLineCanShow = Mathf.FloorToInt(_clippingSize.y / Grid.cellHeight);
			}
			else
			{
				_numLineCanShow = Mathf.FloorToInt(_clippingSize.x / Grid.cellWidth);
			}

			// Example: a clip height of 400 with cellHeight 100 gives 4 visible lines, so the pool
			// holds 4 + 2*2 + 1 = 9 lines.
			_maxLineNum = _numLineCanShow + _exceedLineNum*2 + 1;
			_maxPerLine = Grid.maxPerLine;

			// Later scroll distances are measured from this position, so it must be recorded
			// before any scrolling.
			SetFirstPanelPosition();
			
		}
		catch (System.Exception exp)
		{
			CommonFunction.DebugMsg(string.Format("GUIViewContainer init fail: {0}\n{1}", exp.Message, exp.StackTrace));
		}
	}

	public void SetFirstPanelPosition()
	{
		_firstPanelPosition = Panel.transform.localPosition;
	}

	protected int NumLines
	{
		get 
		{
			// Example: 23 items at 5 per line give ceil(4.6) = 5 lines.
			return Mathf.CeilToInt((float)_dataList.Count / _maxPerLine);
		}
	}

	protected int CurrentStartLine
	{
		get
		{
			// The content fits without scrolling, so no line is ever recycled.
			if (NumLines <= _numLineCanShow)
			{
				return 0;
			}

            if (Grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
				float distY = Mathf.Abs(Panel.transform.localPosition.y - _firstPanelPosition.y);

				if(distY > (_exceedLineNum * Grid.cellHeight))
				{
					// Example: with a distY of 550 and cellHeight 100, 550 > 200, so floor(5.5) -
					// 2 = 3, which is then clamped to 0..MaxStartLine.
					int line = Mathf.FloorToInt(distY / Grid.cellHeight) - 2;
					line = System.Math.Max(0, line);
					return System.Math.Min(line, MaxStartLine);
				}
				return 0;
			}
			else
			{
				float distX = Mathf.Abs(Panel.transform.localPosition.x - _firstPanelPosition.x);

				if(distX > (_exceedLineNum * Grid.cellWidth))
				{
					int line = Mathf.FloorToInt(distX / Grid.cellWidth) - 2;
					line = System.Math.Max(0, line);
					return System.Math.Min(line, MaxStartLine);
				}
				return 0;
			}
		}
	}

	public int MaxStartLine
	{
		get
		{
			// Example: 30 lines with a 9-line pool give 21; the result is 0 when the pool covers
			// every line.
			return System.Math.Max (0, NumLines - _maxLineNum);
		}
	}

	public UIGrid.Arrangement DirectionConstriant
	{
		get
		{
			try
			{
				// The scroll axis runs across the grid's arrangement: a grid that fills
				// horizontally scrolls vertically.
				if (Grid.arrangement == UIGrid.Arrangement.Horizontal)
				{
					return UIGrid.Arrangement.Vertical;
				}
				return UIGrid.Arrangement.Horizontal;
			}
			catch (System.Exception exp)
			{
				CommonFunction.DebugMsg(string.Format("{0}\n{1}", exp.Message, exp.StackTrace));
				return UIGrid.Arrangement.Horizontal;
			}
		}
	}

	public virtual void Update()
	{
		try
		{

			if (_prevStartLine != CurrentStartLine)
			{
				// One pass for each line crossed since the last arrangement, so a fast drag that
				// skips several lines still recycles each of them.
				for (int line = 0; line < Mathf.FloorToInt(Mathf.Abs(_prevStartLine - CurrentStartLine)); ++line)
				{
					for (int i = 0; i < _maxPerLine; ++i)
					{
						// Moves come before the rotation below because MoveTo picks views by
						// position at the current ends of _viewList.
						switch (DirectionConstriant)
						{
						case UIGrid.Arrangement.Vertical:
							if (CurrentStartLine - _prevStartLine > 0)
							{
								MoveTo(Direction.Down, i);
							}
							else
							{
								MoveTo(Direction.Up, i);
							}
							break;

						case UIGrid.Arrangement.Horizontal:
							if (CurrentStartLine - _prevStartLine > 0)
							{
								MoveTo(Direction.Right, i);
							}
							else
							{
								MoveTo(Direction.Left, i);
							}
							break;
						}
					}

					for (int i = 0; i < _maxPerLine; ++i)
					{
						if (CurrentStartLine - _prevStartLine > 0)
						{
							// Scrolling forward sends the first line's views to the end of the
							// list; scrolling back does the reverse, so index 0 always holds the
							// topmost or leftmost line.
							GUIView<DataType> view = _viewList[0];
							_viewList.RemoveAt(0);
							_viewList.Add(view);
						}
						else
						{
							GUIView<DataType> view = _viewList[_viewList.Count-1];
							_viewList.RemoveAt(_viewList.Count-1);
							_viewList.Insert(0, view);
						}
					}
				}
				
				_prevStartLine = CurrentStartLine;
				SyncDataToUI();
			}
			
		}
		catch (System.Exception exp)
		{
			CommonFunction.DebugMsg(string.Format("{0}\n{1}", exp.Message, exp.StackTrace));
		}

		// SyncDataToUI hides the bar when _maxScrollLen is zero, so this activeSelf check skips
		// the division in that case.
		if (_scrollBar && _scrollBar.gameObject.activeSelf)
		{
			float value = 0;

			if (DirectionConstriant == UIGrid.Arrangement.Vertical)
			{
				// The bar value is the clip offset's displacement from its starting value divided
				// by the scrollable length.
				value = ((_clipOffset.y - Panel.clipOffset.y) / _maxScrollLen);
			}
			else
			{
				value = ((Panel.clipOffset.x - _clipOffset.x) / _maxScrollLen);
			}

			_scrollBar.value = value;
		}
	}

	protected void MoveTo(Direction direction, int lineNum)
	{
		switch(direction)
		{
		case Direction.Down:
		{
			// Down and Right move a view from the front of the list past the far end by the pool's
			// full length; Up and Left take one from the back and move it before the front.
			Vector3 pos = _viewList[lineNum].gameObject.transform.localPosition;
			_viewList[lineNum].gameObject.transform.localPosition = new Vector3(pos.x, pos.y - (_maxLineNum * Grid.cellHeight), pos.z);
		}
		break;

		case Direction.Up:
		{
			Vector3 pos = _viewList[_viewList.Count-lineNum-1].gameObject.transform.localPosition;
			_viewList[_viewList.Count-lineNum-1].gameObject.transform.localPosition = new Vector3(pos.x, pos.y + (_maxLineNum * Grid.cellHeight), pos.z);
		}
		break;

		case Direction.Right:
		{
			Vector3 pos = _viewList[lineNum].gameObject.transform.localPosition;
			_viewList[lineNum].gameObject.transform.localPosition = new Vector3(pos.x + (_maxLineNum * Grid.cellWidth), pos.y, pos.z);
		}
		break;

		case Direction.Left:
		{
			Vector3 pos = _viewList[_viewList.Count-lineNum-1].gameObject.transform.localPosition;
			_viewList[_viewList.Count-lineNum-1].gameObject.transform.localPosition = new Vector3(pos.x - (_maxLineNum * Grid.cellWidth), pos.y, pos.z);
		}
		break;
		}

	}

	public override void SyncDataToUI()
	{
		for (int i = 0; i < _maxLineNum*_maxPerLine; ++i)
		{
			if (i >= _viewList.Count)
			{
				// The pool grows lazily from the template up to _maxLineNum*_maxPerLine views.
				_viewList.Add(_templateView.Clone());
			}

			_viewList[i].Container = this;

			try
			{
				_viewList[i].Data = _dataList[CurrentStartLine*_maxPerLine + i];
				_viewList[i].Visible = true;
			}
			catch
			{
				_viewList[i].Visible = false;
			}
		}

		if (_scrollBar)
		{
			if (DirectionConstriant == UIGrid.Arrangement.Vertical)
			{
				// Example: 10 lines of height 100 in a 400 clip give 600; zero or less means no
				// scrolling, so the bar is hidden.
				_maxScrollLen = (int)(NumLines * Grid.cellHeight - _clippingSize.y); 
			}
			else
			{
				_maxScrollLen = (int)(NumLines * Grid.cellWidth - _clippingSize.x); 
			}

			if (_maxScrollLen <= 0)
			{
				_maxScrollLen = 0;

				if (_scrollBarObject.activeSelf)
				{
					_scrollBarObject.SetActive(false);
				}
			}
			else
			{
				if (!_scrollBarObject.activeSelf)
				{
					_scrollBarObject.SetActive(true);
				}

				float barSize = 0;

				if (DirectionConstriant == UIGrid.Arrangement.Vertical)
				{
					barSize = _clippingSize.y / _maxScrollLen;
				}
				else
				{
					barSize = _clippingSize.x / _maxScrollLen;
				}

				// Example: 400 / 600 gives a bar size of about 0.667; long lists are kept at a bar
				// size of at least 0.1 so the bar stays usable.
				if (barSize < 0.1f)
				{
					barSize = 0.1f;
				}

				_scrollBar.barSize = barSize;
			}
		}


	}

	public void PanelInit()
	{
		// The panel position and offset are restored first, so CurrentStartLine reads 0 during any
		// rebinding that follows.
		Panel.transform.localPosition = _firstPanelPosition;
		Panel.clipOffset = _clipOffset;

		ScrollView.DisableSpring ();
		_prevStartLine = 0;

		// update data and reset position for view
		List<DataType> tmp = DataList;
		DataList = new List<DataType>();
		DataList = tmp;

		Reposition();
	}
	
	private void Reposition()
	{
		// px is the index within a line and py the line number. Example: with 3 per line, view 4
		// gets px 1, py 1; a vertical grid swaps the axes. The z value is kept.
		int px = 0, py = 0;

		for (int i = 0, imax = _viewList.Count; i < imax; ++i)
		{
			Transform t = _viewList[i].transform;
			float depth = t.localPosition.z;

			t.localPosition = Grid.arrangement == UIGrid.Arrangement.Horizontal ?
				new Vector3(Grid.cellWidth * px, -Grid.cellHeight * py, depth) :
					new Vector3(Grid.cellWidth * py, -Grid.cellHeight * px, depth);

			// When _maxPerLine is 0, views never wrap to a new line.
			if (++px >= _maxPerLine && _maxPerLine > 0)
			{
				px = 0;
				++py;
			}
		}
	}

	public void SpringToItem(float offsetUnit, SpringPanel.OnFinished onFinished)
	{
		onFinished();
		offsetUnit = Mathf.Max(0, offsetUnit);
		// Targets the start position shifted left by offsetUnit cell widths. Negative offsets are
		// clamped to 0, so the target never passes the start.
		SpringPanel spring = SpringPanel.Begin(Panel.gameObject, _firstPanelPosition - Vector3.right * Grid.cellWidth * offsetUnit, 50f);
		spring.onFinished = onFinished;
	}

	public void SpringToItem(float offsetUnit)
	{
		offsetUnit = Mathf.Max(0, offsetUnit);
		SpringPanel.Begin(Panel.gameObject, _firstPanelPosition - Vector3.right * Grid.cellWidth * offsetUnit, 50f);
	}
}
