using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list that shows one GUIView per data item, cloned from a template view.
/// </summary>
public class GUIViewContainer<T> : MonoBehaviour
{
    protected UIPanel Panel;
    protected UIGrid Grid;
    protected UIScrollView ScrollView;

    protected List<T> _dataList = new List<T>();
    protected List<GUIView<T>> _viewList = new List<GUIView<T>>();
    protected GUIView<T> _templateView;

    /// <summary> Setting the list shows it at once. </summary>
    public List<T> DataList
    {
        get { return _dataList; }
        set
        {
            _dataList = value ?? new List<T>();
            SyncDataToUI();
        }
    }

    /// <summary> Binds item i to view i, cloning views as needed and hiding the rest. </summary>
    public virtual void SyncDataToUI()
    {
        for (int i = _viewList.Count; i < _dataList.Count; ++i)
        {
            _viewList.Add(_templateView.Clone());
        }
        for (int i = 0; i < _viewList.Count; ++i)
        {
            _viewList[i].Container = this;
            if (i < _dataList.Count)
            {
                _viewList[i].Data = _dataList[i];
                _viewList[i].Visible = true;
            }
            else
            {
                _viewList[i].Visible = false;
            }
        }
    }
}
