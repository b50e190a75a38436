/*
 * Scrolls a grid with a fixed pool of cells. Init clones MAX_WIDTH × MAX_HEIGH cells from a
 * template and lays them out. It also records per-column pool indices of the top row, bottom row
 * and a sensor row, plus the world-Y thresholds TOP and BOTTOM. Every frame, Update compares row
 * positions with these thresholds; when one is crossed it moves a whole row to the opposite edge
 * and calls OnSetData(dataIndex, poolIndex) so the caller rebinds that cell. CURINDEX is the data
 * row shown in the first visible pool row, and pool indices wrap modulo the pool size. Forward
 * lays rows downward, Backward upward.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollViewEx : MonoBehaviour
{
	public delegate void onSetData(int iDataIndex, int iObjIndex);

	public delegate void onSetPostion(List<GameObject> iList);

	public enum eScrollType
	{
		Forward,
		Backward,
		
		Max
	}
	
	/// <summary>
	/// Called with (data index, pool index); the caller fills the cell at that pool index from its
	/// own data.
	/// </summary>
	private onSetData OnSetData;
	
	private List<GameObject> m_List = new List<GameObject> ();
	
	eScrollType m_Type;
	
	private int MAX_DATA_COUNT;
	
	private int MAX_WIDTH;
	
	private int MAX_HEIGH;
	
	private float CELL_WIDTH;
	
	private float CELL_HEIGHT;
	
	/// <summary>
	/// Public, but Init overwrites both thresholds; they hold world Y values, not local ones.
	/// </summary>
	public float TOP = 0f;
	
	public float BOTTOM = 0f;
	
	private Vector3 mOriPos;

	private int CURINDEX = 0;

	private UIScrollView m_UIScrollView;

	private UIPanel mUIPanel;

	/// <summary>
	/// m_TopObj, m_BottomSenser and m_BottomObj each hold one pool index per column and are rotated
	/// row by row in Update.
	/// </summary>
	private int[] m_TopObj;

	private int[] m_BottomSenser;

	private int[] m_BottomObj;

	public int m_Max_Data_Count {
		get {
			return this.MAX_DATA_COUNT;
		}
		// Rounds up to a full row, e.g. width 3 and value 10: 10 % 3 = 1, so 10 + 3 - 1 = 12.
		// MAX_WIDTH must already be set, or the modulo divides by zero.
		set {
			if (value % this.MAX_WIDTH != 0) {
				this.MAX_DATA_COUNT = value + this.MAX_WIDTH - value % this.MAX_WIDTH;
			} else {
				this.MAX_DATA_COUNT = value;
			}
		}
	}

	public UIScrollView ScrollView {
		get {
			return this.m_UIScrollView;
		}
	}

	public bool Dragable {
		get {
			return this.m_UIScrollView.enabled;
		}
		// Enabling or disabling the UIScrollView turns drag input on or off.
		set {
			this.m_UIScrollView.enabled = value;
		}
	}

	public List<GameObject> ObjectList {
		get {
			return this.m_List;
		}
	}

	void Start ()
	{
	}

	void Update ()
	{
		// Stays inert until Init has found a UIScrollView.
		if (this.m_UIScrollView == null) {
			return;
		}

		if (this.m_Type == eScrollType.Forward) {
			// Forward, dragging back toward the start: once the sensor row sinks below BOTTOM, the
			// bottom row jumps up H rows to become the new top. The bottom and sensor indices step
			// back one row, wrapping; e.g. W=2, H=5: the bottom [8,9] becomes the top and the
			// bottom turns to [6,7].
			if (this.m_List [this.m_BottomSenser [0]].transform.position.y < this.BOTTOM && this.CURINDEX > 0) {
				this.CURINDEX--;

				for (int index = 0; index < this.MAX_WIDTH; index++) {
					this.m_List [this.m_BottomObj [index]].transform.localPosition += new Vector3 (0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);
					this.m_TopObj [index] = this.m_BottomObj [index];
					this.m_BottomObj [index] -= this.MAX_WIDTH;
					if (this.m_BottomObj [index] < 0) {
						this.m_BottomObj [index] += this.MAX_WIDTH * this.MAX_HEIGH;
					}
					this.m_BottomSenser [index] -= this.MAX_WIDTH;
					if (this.m_BottomSenser [index] < 0) {
						this.m_BottomSenser [index] += this.MAX_WIDTH * this.MAX_HEIGH;
					}

					this.m_List [this.m_BottomObj [index]].name = this.m_BottomObj [index].ToString ();

					// The moved cell now shows the first visible data row, CURINDEX × W + column.
					this.OnSetData (this.CURINDEX * this.MAX_WIDTH + index, this.m_TopObj [index]);
				}
			}
			// Forward, dragging ahead: the top row passing TOP moves down H rows to the bottom.
			// The limit is the last start row, e.g. 20 items, W=2, H=5 gives 20/2 - 5 = 5.
			if (this.m_List [this.m_TopObj [0]].transform.position.y > this.TOP && this.CURINDEX < this.MAX_DATA_COUNT / this.MAX_WIDTH - this.MAX_HEIGH) {
				this.CURINDEX++;
				
				for (int index = 0; index < this.MAX_WIDTH; index++) {
					this.m_List [this.m_TopObj [index]].transform.localPosition -= new Vector3 (0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);
					this.m_BottomObj [index] = this.m_TopObj [index];
					this.m_TopObj [index] += this.MAX_WIDTH;
					if (this.m_TopObj [index] >= this.MAX_WIDTH * this.MAX_HEIGH) {
						this.m_TopObj [index] -= this.MAX_WIDTH * this.MAX_HEIGH;
					}
					this.m_BottomSenser [index] += this.MAX_WIDTH;
					if (this.m_BottomSenser [index] >= this.MAX_WIDTH * this.MAX_HEIGH) {
						this.m_BottomSenser [index] -= this.MAX_WIDTH * this.MAX_HEIGH;
					}
					
					this.m_List [this.m_TopObj [index]].name = this.m_TopObj [index].ToString ();
					
					// The moved cell shows the last visible data row, CURINDEX + H - 1.
					this.OnSetData ((this.CURINDEX + this.MAX_HEIGH - 1) * this.MAX_WIDTH + index, this.m_BottomObj [index]);
				}
			}
		} else if (this.m_Type == eScrollType.Backward) {
			// Backward mirrors Forward: rows grow upward, so the sensor falling below BOTTOM
			// advances CURINDEX and moves the bottom row to the top.
			if (this.m_List [this.m_BottomSenser [0]].transform.position.y < this.BOTTOM && this.CURINDEX < this.MAX_DATA_COUNT / this.MAX_WIDTH - this.MAX_HEIGH) {
				this.CURINDEX++;

				for (int index = 0; index < this.MAX_WIDTH; index++) {
					this.m_List [this.m_BottomObj [index]].transform.localPosition += new Vector3 (0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);
					this.m_TopObj [index] = this.m_BottomObj [index];
					this.m_BottomObj [index] += this.MAX_WIDTH;
					if (this.m_BottomObj [index] >= this.MAX_WIDTH * this.MAX_HEIGH) {
						this.m_BottomObj [index] -= this.MAX_WIDTH * this.MAX_HEIGH;
					}
					this.m_BottomSenser [index] += this.MAX_WIDTH;
					if (this.m_BottomSenser [index] >= this.MAX_WIDTH * this.MAX_HEIGH) {
						this.m_BottomSenser [index] -= this.MAX_WIDTH * this.MAX_HEIGH;
					}
					
					this.m_List [this.m_BottomObj [index]].name = this.m_BottomObj [index].ToString ();
					
					this.OnSetData ((this.CURINDEX + this.MAX_HEIGH - 1) * this.MAX_WIDTH + index, this.m_TopObj [index]);
				}
			}
			// Backward, returning toward the start: the top row passing TOP moves down to the
			// bottom and shows data row CURINDEX.
			if (this.m_List [this.m_TopObj [0]].transform.position.y > this.TOP && this.CURINDEX > 0) {
				this.CURINDEX--;
				
				for (int index = 0; index < this.MAX_WIDTH; index++) {
					this.m_List [this.m_TopObj [index]].transform.localPosition -= new Vector3 (0f, this.MAX_HEIGH * this.CELL_HEIGHT, 0f);
					this.m_BottomObj [index] = this.m_TopObj [index];
					this.m_TopObj [index] -= this.MAX_WIDTH;
					if (this.m_TopObj [index] < 0) {
						this.m_TopObj [index] += this.MAX_WIDTH * this.MAX_HEIGH;
					}
					this.m_BottomSenser [index] -= this.MAX_WIDTH;
					if (this.m_BottomSenser [index] < 0) {
						this.m_BottomSenser [index] += this.MAX_WIDTH * this.MAX_HEIGH;
					}
					
					this.m_List [this.m_TopObj [index]].name = this.m_TopObj [index].ToString ();
					
					this.OnSetData (this.CURINDEX * this.MAX_WIDTH + index, this.m_BottomObj [index]);
				}
			}
		}
	}

	/// <summary>
	/// Without a scroll view or with fewer than W × H cells, the array is returned full of nulls;
	/// otherwise T is added to each pool cell, and with iSetData each cell is bound to the same
	/// data index.
	/// </summary>
	public void AddComponentToObj<T> (out T[] iComponentAy, bool iSetData = false) where T:Component
	{
		iComponentAy = new T[MAX_WIDTH * MAX_HEIGH];

		if (this.m_UIScrollView == null) {
			return;
		}
		if (this.m_List.Count == 0) {
			return;
		}
		if (m_List.Count < MAX_WIDTH * MAX_HEIGH) {
			return;
		}

		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			iComponentAy[index] = m_List[index].AddComponent<T>();
			if (iSetData) {
				this.OnSetData(index, index);
			}
		}
	}
	
	/// <summary>
	/// Same as the array form, but returns a new list that stays empty on the early exits.
	/// </summary>
	public void AddComponentToObj<T> (out List<T> iComponentAy, bool iSetData = false) where T:Component
	{
		iComponentAy = new List<T>();
		
		if (this.m_UIScrollView == null) {
			return;
		}
		if (this.m_List.Count == 0) {
			return;
		}
		if (m_List.Count < MAX_WIDTH * MAX_HEIGH) {
			return;
		}
		
		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			iComponentAy.Add(m_List[index].AddComponent<T>());
			if (iSetData) {
				this.OnSetData(index, index);
			}
		}
	}

	/// <summary>
	/// Each call clones W × H new cells and appends them to m_List; UIScrollView and UIPanel must
	/// sit on this same object.
	/// </summary>
	public void Init (int iWidht, int iHeight, Vector2 iCell,
	                  Vector3 iPos, int iDataCount,
	                  Transform iTmp, onSetData iOnSetData, bool iIsInitData = true, eScrollType iType = eScrollType.Forward)
	{
		MAX_WIDTH = iWidht;
		MAX_HEIGH = iHeight;
		CELL_WIDTH = iCell.x;
		CELL_HEIGHT = iCell.y;
		// Set after MAX_WIDTH because the rounding divides by it.
		m_Max_Data_Count = iDataCount;
		mOriPos = iPos;
		OnSetData = iOnSetData;
		
		m_TopObj = new int[MAX_WIDTH];
		m_BottomSenser = new int[MAX_WIDTH];
		m_BottomObj = new int[MAX_WIDTH];
		
		m_UIScrollView = this.gameObject.GetComponent<UIScrollView> ();
		mUIPanel = this.gameObject.GetComponent<UIPanel> ();
		
		m_Type = iType;
		
		float tY = 0;
		
		for (int idx = 0; idx < MAX_WIDTH * MAX_HEIGH; ++idx) {
			GameObject tGO = UnityEngine.Object.Instantiate (iTmp.gameObject) as GameObject;
			this.m_UIScrollView.gameObject.AddChild (tGO);
			tGO.name = idx.ToString ();
			tGO.transform.localScale = iTmp.localScale;
			
			if (m_Type == eScrollType.Forward) {
				// Integer division gives the row, e.g. W=2, idx 5 → row 2, column 1, placed at
				// (cell.x, -2 × cell.y) from iPos.
				tY = -(idx / MAX_WIDTH) * iCell.y;
			} else if (m_Type == eScrollType.Backward) {
				tY = (idx / MAX_WIDTH) * iCell.y;
			}
			tGO.transform.localPosition = iPos + new Vector3 ((idx % MAX_WIDTH) * iCell.x, tY, 0);
			
			m_List.Add (tGO);
			if (iIsInitData) {
				OnSetData (idx, idx);
			}
		}
		
		CURINDEX = 0;
		
		for (int index = 0; index < MAX_WIDTH; index++) {
			if (m_Type == eScrollType.Forward) {
				this.m_TopObj[index] = index;
				// Forward: top is row 0, bottom is the last row, and the sensor is the third row
				// from the bottom, so H must be at least 3 or the index goes negative; e.g. W=2,
				// H=5 gives top [0,1], sensor [6,7], bottom [8,9].
				this.m_BottomSenser[index] = this.MAX_WIDTH * (this.MAX_HEIGH - 3) + index;
				this.m_BottomObj[index] = this.MAX_WIDTH * this.MAX_HEIGH - (this.MAX_WIDTH - index);
			} else if (m_Type == eScrollType.Backward) {
				// Backward: the top is the last pool row, and the sensor and bottom are both row
				// 0.
				this.m_TopObj[index] = this.MAX_WIDTH * this.MAX_HEIGH - (this.MAX_WIDTH - index);
				this.m_BottomSenser[index] = index;
				this.m_BottomObj[index] = index;
			}
		}
		
		if (m_Type == eScrollType.Forward) {
			// The template serves as a probe: moving it to a local spot and reading its world Y
			// converts the threshold into the space Update compares against. TOP lies two cells
			// plus 10 above iPos.
			iTmp.localPosition = new Vector3(0, iPos.y + 2 * CELL_HEIGHT + 10f, 0);
			TOP = iTmp.position.y;
			
			iTmp.localPosition = m_List[m_BottomSenser[0]].transform.localPosition;
			BOTTOM = iTmp.position.y;
		} else if (m_Type == eScrollType.Backward) {
			iTmp.localPosition = new Vector3(0, iPos.y - 2 * CELL_HEIGHT - 10f, 0);
			BOTTOM = iTmp.position.y;
			
			iTmp.localPosition = m_List[m_TopObj[0]].transform.localPosition;
			TOP = iTmp.position.y;
		}
		
		// The template is left hidden at the last probed position.
		iTmp.gameObject.SetActive (false);

		// Decides whether dragging is needed for the given data count.
		CheckShowNum();
	}

	public void Init<T> (int iWidth, int iHeight, Vector2 iCell,
	                     Vector3 iPos, int iDataCount,
	                     Transform iTmp, onSetData iOnSetData, ref T[] iComponentAy, eScrollType iType = eScrollType.Forward) where T:Component
	{
		// The caller's array must be non-null and hold at least W × H entries; a null array means
		// no components are added and no cell is ever bound, since Init ran with iIsInitData
		// false.
		m_Type = iType;
		Init (iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false, iType);

		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			if (iComponentAy != null) {
				iComponentAy[index] = m_List[index].AddComponent<T>();
				OnSetData(index, index);
			}	
		}
	}
	
	public void Init<T> (int iWidth, int iHeight, Vector2 iCell,
	                     Vector3 iPos, int iDataCount,
	                     Transform iTmp, onSetData iOnSetData, ref List<T> iComponentAy, eScrollType iType = eScrollType.Forward) where T:Component
	{
		// Same as the array form, but appends to the caller's list; a null list skips both adding
		// and binding.
		Init (iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false, iType);

		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			if ((object)iComponentAy != null) {
				iComponentAy.Add(m_List[index].AddComponent<T>());
				OnSetData(index, index);
			}	
		}
		
	}

	/// <summary>
	/// Uses GetComponent, so the template must already carry T, and cells of the pool cloned from
	/// it will too. Always Forward. A click handler goes only on cells without one.
	/// </summary>
	public void InitGetComponent<T>(int iWidth, int iHeight, Vector2 iCell,
	                     Vector3 iPos, int iDataCount,
	                     Transform iTmp, onSetData iOnSetData, ref List<T> iComponentAy, UIEventListener.VoidDelegate iEvent = null) where T:Component
	{
		Init (iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false);
		
		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			if ((object)iComponentAy != null) {
				if(iEvent != null)
				{
					if(UIEventListener.Get(m_List[index]).onClick == null)
						UIEventListener.Get(m_List[index]).onClick = iEvent;
				}
				iComponentAy.Add(m_List[index].GetComponent<T>());
				OnSetData(index, index);
			}	
		}
		
	}

	/// <summary>
	/// Like InitGetComponent, but the click handler is assigned without a null check.
	/// </summary>
	public void InitGetComponentAddEvent<T>(int iWidth, int iHeight, Vector2 iCell,
	                     Vector3 iPos, int iDataCount,
	                     Transform iTmp, onSetData iOnSetData, ref List<T> iComponentAy, UIEventListener.VoidDelegate iClickEvent)  where T:Component
	{
		this.Init (iWidth, iHeight, iCell, iPos, iDataCount, iTmp, iOnSetData, false);
		
		for (int index = 0; index < MAX_WIDTH * MAX_HEIGH; index++) {
			if ((object)iComponentAy != null) {
				if(UIEventListener.Get(m_List[index]).onClick == null)
						UIEventListener.Get(m_List[index]).onClick = iClickEvent;
				iComponentAy.Add(m_List[index].GetComponent<T>());
				OnSetData(index, index);
			}	
		}	
	}

	/// <summary>
	/// Returns to the start: each cell is rebound to data index = pool index and relaid in the
	/// downward Forward layout with Forward index arrays, whatever m_Type is.
	/// </summary>
	public void RsInit (int iDataCount)
	{
		if (this.m_UIScrollView == null) {
			return;
		}

		for (int idx = 0; idx < MAX_WIDTH * MAX_HEIGH; ++idx) {
			m_List[idx].name = idx.ToString();
			// OnSetData runs before the new count is stored, so the callback must read the new
			// data from its own source.
			OnSetData (idx, idx);
			m_List [idx].transform.localPosition = this.mOriPos + new Vector3 (idx % MAX_WIDTH * CELL_WIDTH, -(idx / MAX_WIDTH) * CELL_HEIGHT, 0);
		}
		
		m_Max_Data_Count = iDataCount;
		
		CURINDEX = 0;
		
		for (int index = 0; index < MAX_WIDTH; index++) {
			this.m_TopObj [index] = index;
			this.m_BottomSenser[index] = this.MAX_WIDTH * (this.MAX_HEIGH - 3) + index;
			this.m_BottomObj[index] = this.MAX_WIDTH * this.MAX_HEIGH - (this.MAX_WIDTH - index);
		}
		
		// Zeroing the local position and clipOffset undoes any drag offset.
		this.gameObject.transform.localPosition = Vector3.zero;
		
		mUIPanel.clipOffset = Vector2.zero;

		CheckShowNum();
	}

	/// <summary>
	/// Rebinds in place at the current scroll row; e.g. W=2, H=5, CURINDEX 3: idx 0 → data 6 in
	/// pool 6, idx 4 → data 10 in pool 0.
	/// </summary>
	public void ReSetDataCount (int iDataCount)
	{
		if (this.m_UIScrollView == null) {
			return;
		}

		for (int idx = 0; idx < MAX_WIDTH * MAX_HEIGH; ++idx) {
			int dIndex = CURINDEX * MAX_WIDTH + idx;
			int mIndex = dIndex % (MAX_WIDTH * MAX_HEIGH);

			OnSetData (dIndex, mIndex);
		}

		m_Max_Data_Count = iDataCount;
		CheckShowNum();
	}

	public GameObject GetObject (int iIndex)
	{
		// iIndex is a pool index, not a data index.
		return m_List [iIndex];
	}

	void CheckShowNum ()
	{
		// Casts happen before dividing, then the row count is multiplied by width: height 400,
		// cell 100, W=2 gives 8, so 8 or fewer items turn dragging off. CELL_HEIGHT must be at
		// least 1 after truncation.
		int tNum = (int)mUIPanel.height / 
				   (int)CELL_HEIGHT * MAX_WIDTH;
		if (MAX_DATA_COUNT <= tNum) {
			Dragable = false;
		} else {
			Dragable = true;
		}
	}

	/// <summary>
	/// Acts only on Backward lists with iDataID above 0, and treats iDataID as a row number.
	/// </summary>
	public void JumpData (int iDataID)
	{
		if (iDataID == 0) {
			return;
		}
		
		Vector3 tPos = mOriPos;

		if (m_Type == eScrollType.Backward) {
			// Row 1 shifts the layout one cell down with CURINDEX 0; row 2 or more shifts two
			// cells down and starts two rows earlier.
			if (iDataID == 1) {
				tPos.y -= CELL_HEIGHT;
				CURINDEX = 0;
			} else if (iDataID >= 2) {
				tPos.y -= 2 * CELL_HEIGHT;
				CURINDEX = iDataID - 2;
			}


			// Read as (CURINDEX % H) × W, the pool rotation offset; e.g. W=1, H=5, iDataID 4:
			// CURINDEX 2, tOff 2, top (2+5-1)%5 = 1, and sensor and bottom 2.
			int tOff = CURINDEX % MAX_HEIGH * MAX_WIDTH;
			for (int index = 0; index < MAX_WIDTH; index++) {
				m_TopObj [index] = (tOff + MAX_WIDTH * MAX_HEIGH - (MAX_WIDTH - index)) % (MAX_WIDTH * MAX_HEIGH);
				m_BottomSenser [index] = (tOff + index) % (MAX_WIDTH * MAX_HEIGH);
				m_BottomObj [index] = (tOff + index) % (MAX_WIDTH * MAX_HEIGH);
			}

			for (int index = 0; index < m_List.Count; index++) {
				int tSlot = (tOff + index) % (MAX_WIDTH * MAX_HEIGH);
				m_List[tSlot].name = tSlot.ToString();
				// The cell in rotated slot tSlot goes to grid position index, counting rows upward
				// from tPos, and is bound to data row CURINDEX plus its row.
				m_List[tSlot].LocalPostion(new Vector3(tPos.x + index % MAX_WIDTH * CELL_WIDTH, tPos.y + index / MAX_WIDTH * CELL_HEIGHT, tPos.z));
				Debug.Log("Pos = " + m_List[tSlot].transform.localPosition);
				OnSetData (CURINDEX * MAX_WIDTH + index, tSlot);
			}

			// The SpringPanel on the scroll view animates the panel back to the origin after the
			// jump.
			SpringPanel tSpring = m_UIScrollView.GetComponent<SpringPanel>();
			tSpring.target = Vector3.zero;
			tSpring.enabled = true;
		}

	}
}
