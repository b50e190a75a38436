/*
 * Lets the user pick one file server by name from GameLaunchTask's list and remembers the choice
 * in PlayerPrefs. Each time the form shows, the popup is refilled from the list and preselects the
 * saved name, or the first entry when the saved name is absent. Confirming with B00 saves the
 * name, drops every other server from the list and starts the client.
 */
using System.Collections.Generic;
using UnityEngine;

public class FileIPUI : UIController, IUIPrefab
{

	private UIPopupList _listFileIP;

    #region IUIPrefab 成員

    void IUIPrefab.Attach(GameObject[] go)
    {
        S00 = go[1];
        B00 = go[2];		
		L00 = go[4];
        L01 = go[5];
		G02 = go[6];
		Popuplist = go[7];
    }
	
	protected GameObject S00;
	
	protected GameObject B00;
	
	protected GameObject L00;
	
	protected GameObject L01;
	
	protected GameObject G02;
	
	protected GameObject Popuplist;

    protected override void Create()
    {
        AlwaysUnload = true;
		
		_listFileIP = Popuplist.GetComponent<UIPopupList>();
        
		UIEventListener.Get(B00).onClick = (GameObject o) =>
		{
			PlayerPrefs.SetString("DEBUG_FILE_IP", _listFileIP.value);
			
			GameLaunchTask.Instance.FileServerList.RemoveAll(it => it.Name != _listFileIP.value);
			
			GameLaunchTask.Instance.StartClient();

			Hide();
		};

        EventHandler.OnShowForm = OnShowForm;
    }
	
	private void OnShowForm()
	{
		string preValue = PlayerPrefs.GetString("DEBUG_FILE_IP", string.Empty);
		
		List<FileServerData> collection = GameLaunchTask.Instance.FileServerList;
		
		List<string> list = new List<string>();
		
		foreach(FileServerData it in collection)
		{
			list.Add(it.Name);
		}

        _listFileIP.items.Clear();

        _listFileIP.items.AddRange(list);
		
		if (!_listFileIP.items.Contains(preValue))
		{
			// Needs at least one server, since an empty list makes items[0] throw.
			_listFileIP.value = _listFileIP.items[0];
		}
		else
		{
			_listFileIP.value = preValue;
		}
	}
	
    #endregion
}
