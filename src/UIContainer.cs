/*
 * Keeps a scrolling NGUI panel light by creating item objects only for records that lie near the
 * visible area. Callers register one prefab per type with AddPrefab, add position-tagged records
 * with AddItem, then call Refresh; after that the panel's clip-move callback reruns the same pass
 * whenever the view scrolls. Records leaving the check region hand their objects to a per-type
 * pool, and records entering it reuse a pooled object before a new prefab clone is made. Three
 * marker transforms under the panel track how far the records spread, which GetBoundSize reports.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UIContainer : MonoBehaviour {

	public class Record {
		public string type;
		public object data;
		public UIContainerItem item;
		public Vector3 localPosition;
	}
	
	private UIPanel _panel;
	private UIScrollView _scrollView;
	private Vector4 _originalClipRegion;
	private Vector2 _originalClipOffset;
	private Vector2 _viewSize;
	private Vector2 _fullViewSize;
	
	//邊界
	private Transform[] _toBoundary = new Transform[3];
	
	/// <summary>
	/// One clone source per type; the pool below is keyed by the same type strings.
	/// </summary>
	private Dictionary<string, GameObject> _dictPrefab = new Dictionary<string, GameObject>();
	/// <summary>
	/// Every added record in insertion order, whether or not it currently owns a shown object.
	/// </summary>
	private List<Record> _useItems = new List<Record>();
	private Dictionary<string, List<UIContainerItem>> _dictHideItems = new Dictionary<string, List<UIContainerItem>>();
	private Rect _checkRegion = new Rect();
	
	// Use this for initialization
	protected virtual void Awake () {
		_panel = transform.GetComponent<UIPanel>();
		_scrollView = transform.GetComponent<UIScrollView>();
		
		_originalClipRegion = _panel.baseClipRegion;
		_originalClipOffset = _panel.clipOffset;
		_viewSize = _panel.GetViewSize();
		
		_fullViewSize = NGUITools.screenSize;
		
		_panel.onClipMove = onClippingMoved;
		
		// Marker 0 stays at the panel origin and the copies start there too, so AddItem can only
		// push the extent out from zero, never shrink it.
		_toBoundary[0] = new GameObject("Boundary").transform;
		_toBoundary[0].gameObject.layer = gameObject.layer;
		_toBoundary[0].parent = _panel.transform;
		_toBoundary[0].localPosition = Vector3.zero;
		_toBoundary[0].localEulerAngles = Vector3.zero;
		_toBoundary[0].localScale = Vector3.one;
		UISprite sprite = _toBoundary[0].AddComponent<UISprite>();
		sprite.SetDimensions(1, 1);
		for(int ii_i = 1, ii_end = _toBoundary.Length; ii_i < ii_end; ++ii_i){
			_toBoundary[ii_i] = (GameObject.Instantiate(_toBoundary[0].gameObject) as GameObject).transform;
			_toBoundary[ii_i].parent = _toBoundary[0].parent;
			_toBoundary[ii_i].localPosition = _toBoundary[0].localPosition;
			_toBoundary[ii_i].localEulerAngles = _toBoundary[0].localEulerAngles;
			_toBoundary[ii_i].localScale = _toBoundary[0].localScale;
		}
	}

	public void AddPrefab(string type, GameObject cloneSource){
		// A repeated type is ignored, so the first source registered wins. Deactivating it means
		// every clone also starts inactive.
		if(!_dictPrefab.ContainsKey(type)){
			cloneSource.SetActive(false);
			_dictPrefab.Add(type, cloneSource);
		}
	}
	
	public void AddItem(string type, object data, Vector3 position){
		Record record = new Record();
		record.type = type;
		record.data = data;
		record.localPosition = position;
		_useItems.Add(record);
		
		// Marker 1 gets the item x if it is right of marker 1, and marker 2 gets the item y if it
		// is below marker 2.
		Vector3 right = _toBoundary[1].localPosition;
		Vector3 left = _toBoundary[2].localPosition;
		
		// Example: items at (100,-50) and (300,-400) leave the markers at x=300 and y=-400, giving
		// a bound size of (300,400).
		right.x = Math.Max(right.x, position.x);
		left.y = Math.Min(left.y, position.y);
		
		_toBoundary[1].localPosition = right;
		_toBoundary[2].localPosition = left;
	}
	
	/// <summary>
	/// Extent of the added items from the boundary markers: width to the rightmost item, height
	/// down to the lowest one.
	/// </summary>
	public Vector2 GetBoundSize(){
		return new Vector2(_toBoundary[1].localPosition.x - _toBoundary[0].localPosition.x,
			_toBoundary[0].localPosition.y - _toBoundary[2].localPosition.y);
	}
	
	public void Refresh(){
		// Records only get objects during this pass, so call it once after adding items.
		onClippingMoved(_panel);
	}
	
	private void onClippingMoved(UIPanel panel){
		Vector2 top = panel.clipOffset;
		// The region spans one full screen size each way from the clip offset: with offset
		// (0,-500) and a 1280x720 screen it covers x from -1280 to 1280 and y from -1220 to 220.
		_checkRegion.xMin = top.x - _fullViewSize.x;
		_checkRegion.xMax = top.x + _fullViewSize.x;
		_checkRegion.yMax = top.y + _fullViewSize.y;
		_checkRegion.yMin = top.y - _fullViewSize.y;
		Vector2 itemLocalPosition;
		
		List<UIContainerItem> hideItems;
		for(int ii_i = 0, ii_end = _useItems.Count; ii_i < ii_end; ++ii_i){
			itemLocalPosition = _useItems[ii_i].localPosition;
			// The ranges are half-open: a record exactly on xMax or yMax counts as outside.
			if(_checkRegion.xMin <= itemLocalPosition.x && itemLocalPosition.x < _checkRegion.xMax &&
			  _checkRegion.yMin <= itemLocalPosition.y && itemLocalPosition.y < _checkRegion.yMax){
				if(_useItems[ii_i].item == null){
					if(!_dictHideItems.TryGetValue(_useItems[ii_i].type, out hideItems)){
						hideItems = new List<UIContainerItem>();
						_dictHideItems.Add(_useItems[ii_i].type, hideItems);
					}
					// A pooled object of the same type is reused before a new clone is made.
					if(hideItems.Count <= 0){
						GameObject prefab;
						if(_dictPrefab.TryGetValue(_useItems[ii_i].type, out prefab)){
							GameObject item = GameObject.Instantiate(prefab) as GameObject;
							// The clone shares the prefab's parent, so the record position is read
							// in that parent's space.
							item.transform.parent = prefab.transform.parent;
							item.transform.localPosition = _useItems[ii_i].localPosition;
							item.transform.localEulerAngles = prefab.transform.localEulerAngles;
							item.transform.localScale = prefab.transform.localScale;
							
							_useItems[ii_i].item = item.GetComponent<UIContainerItem>();
							// Delegates are handed over only when an object is created; pooled
							// objects keep what they already got.
							_useItems[ii_i].item.Delegates = Delegates;
							_useItems[ii_i].item.DelegateProcess();
						}
					}else{
						_useItems[ii_i].item = hideItems[0];
						hideItems.RemoveAt(0);
					}
				}
				// New clones and pooled objects are both inactive here, so each receives its
				// position and data; an object already shown is left untouched.
				if(!_useItems[ii_i].item.gameObject.activeSelf){
					_useItems[ii_i].item.transform.localPosition = _useItems[ii_i].localPosition;
					_useItems[ii_i].item.gameObject.SetActive(true);
					_useItems[ii_i].item.Data = _useItems[ii_i].data;
				}
			}else{
				if(_useItems[ii_i].item != null){
					GameObject itemDragged = null;
					// An object being dragged by the current touch keeps running even after it
					// leaves the region.
					if(UICamera.currentTouch != null && UICamera.currentTouch.dragged){
						itemDragged = UICamera.currentTouch.dragged;
					}
					if(_useItems[ii_i].item.gameObject != itemDragged){
						_useItems[ii_i].item.gameObject.SetActive(false);
						if(!_dictHideItems.TryGetValue(_useItems[ii_i].type, out hideItems)){
							hideItems = new List<UIContainerItem>();
							_dictHideItems.Add(_useItems[ii_i].type, hideItems);
						}
						hideItems.Add(_useItems[ii_i].item);
						_useItems[ii_i].item = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Handed to each newly cloned item before its DelegateProcess call.
	/// </summary>
	public Delegate[] Delegates;
}
