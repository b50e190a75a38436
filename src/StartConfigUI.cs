/*
 * Runs a server-selection form. When shown, it fills two popup lists with file-server and
 * game-server IPs from GameLaunchTask and preselects the choices saved earlier in PlayerPrefs.
 * Pressing the confirm button saves both choices and strips every other entry from the two server
 * lists. It then starts the client and hides the form. Create hooks the show and click handlers
 * and marks the form AlwaysUnload.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartConfigUI : UIController, IUIPrefab
{
    private UIPopupList _listFileIP;
    private UIPopupList _listGameIP;

    protected GameObject Panel01;

    protected GameObject Button_FieldSetUI_01;

    protected GameObject Background_FieldSetUI_03;

    protected GameObject Label_FieldSetUI_01;

    protected GameObject FileServerObject;

    protected GameObject FileServerLabel;

    protected GameObject FileServerPopupList;

    protected GameObject Label;

    protected GameObject SlicedSprite;

    protected GameObject GameServerObject;

    protected GameObject GameServerLabel;

    protected GameObject GameServerPopupList;

    /// <summary>
    /// Slot 0 is unused; slots 1 to 12 must follow the prefab's object order.
    /// </summary>
    void IUIPrefab.Attach(GameObject[] go)
    {
        this.Panel01 = go[1];
        this.Button_FieldSetUI_01 = go[2];
        this.Background_FieldSetUI_03 = go[3];
        this.Label_FieldSetUI_01 = go[4];
        this.FileServerObject = go[5];
        this.FileServerLabel = go[6];
        this.FileServerPopupList = go[7];
        this.Label = go[8];
        this.SlicedSprite = go[9];
        this.GameServerObject = go[10];
        this.GameServerLabel = go[11];
        this.GameServerPopupList = go[12];
    }

    protected override void Create()
    {
        this.AlwaysUnload = true;

        _listFileIP = FileServerPopupList.GetComponent<UIPopupList>();
        _listGameIP = GameServerPopupList.GetComponent<UIPopupList>();

        EventHandler.OnShowForm = OnShowForm;
        EventHandler.OnClick = OnClick;
    }

    private void OnShowForm()
    {
        this.Panel01.SetActive(true);

        // The saved IPs are only used if they still appear in the current server lists.
        string oldFileIP = PlayerPrefs.GetString("DEBUG_FILE_IP", string.Empty);
        string oldGameIP = PlayerPrefs.GetString("DEBUG_GAME_IP", string.Empty);

        List<FileServerData> filedata = GameLaunchTask.Instance.FileServerList;
        List<string> fileStringData = new List<string>();
        foreach (var item in filedata)
        {
            fileStringData.Add(item.IP);
        }

        this._listFileIP.items.Clear();
        this._listFileIP.items.AddRange(fileStringData);
        // An unknown saved IP falls back to the first entry, so at least one file server is
        // required here or items[0] throws.
        if (!this._listFileIP.items.Contains(oldFileIP))
        {
            this._listFileIP.value = this._listFileIP.items[0];
        }
        else
        {
            this._listFileIP.value = oldFileIP;
        }

        List<GameServerData> serdata = GameLaunchTask.Instance.GameServerList;
        // The same string list is cleared and reused for the game-server IPs.
        fileStringData.Clear();
        foreach (var item in serdata)
        {
            fileStringData.Add(item.IP);
        }

        // Reading index 0 needs at least one game server; the value is then replaced once the
        // items are refilled.
        this._listGameIP.value = fileStringData[0];
        this._listGameIP.items.Clear();
        this._listGameIP.items.AddRange(fileStringData);
        if (!this._listGameIP.items.Contains(oldGameIP))
        {
            this._listGameIP.value = this._listGameIP.items[0];
        }
        else
        {
            this._listGameIP.value = oldGameIP;
        }
    }

    private void OnClick(GameObject sender)
    {
        if (sender == Button_FieldSetUI_01)
        {
            PlayerPrefs.SetString("DEBUG_FILE_IP", _listFileIP.value);
            PlayerPrefs.SetString("DEBUG_GAME_IP", _listGameIP.value);

            // RemoveAll keeps only the entries whose IP equals the chosen one, so StartClient then
            // sees just the selected server(s); the prefs are written first, so the choice
            // persists even after the lists are trimmed.
            GameLaunchTask.Instance.FileServerList.RemoveAll((it) => { return it.IP != _listFileIP.value; });
            GameLaunchTask.Instance.GameServerList.RemoveAll((it) => { return it.IP != _listGameIP.value; });

            GameLaunchTask.Instance.StartClient();
            Hide();
        }
    }
}
