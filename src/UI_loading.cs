/*
 * Sets up the login screen's buttons and forwards the player's choice through the
 * OnUseFacebookAccount and OnUseUserAccount callbacks, which the owner assigns. A second button
 * opens the G03 dialog. That dialog's B01 only closes it, while B02 closes it and raises
 * OnUseUserAccount. SetActivePage switches which buttons are shown or toggles the mask.
 */
using System;
using UnityEngine;

public class UI_loading : UIControl
{
    public Action OnUseFacebookAccount;
    public Action OnUseUserAccount;
    private GameObject _GoMask01;
    private GameObject[] _GoButtons = new GameObject[3];
    private GameObject[] _GoTestLoginDialog = new GameObject[4];

    protected override void Create()
    {
        PrefabControl prefabControl = base.transform.GetComponent<PrefabControl>();
        Transform root = prefabControl.CloneObject.transform;
        // G01 and G02 are hidden at creation and not touched again here.
        root.Find("G01").gameObject.SetActive(false);
        root.Find("G02").gameObject.SetActive(false);
        _GoMask01 = root.Find("GoMask").gameObject;
        _GoButtons[0] = root.Find("B01").gameObject;
        _GoButtons[1] = root.Find("Button").gameObject;
        _GoTestLoginDialog[0] = root.Find("G03").gameObject;
        _GoTestLoginDialog[0].SetActive(false);
        _GoTestLoginDialog[1] = root.Find("G03/S00").gameObject;
        _GoTestLoginDialog[1].SetActive(true);
        _GoTestLoginDialog[2] = root.Find("G03/B01").gameObject;
        _GoTestLoginDialog[3] = root.Find("G03/B02").gameObject;
        UIEventListener.Get(_GoButtons[0]).onClick = (GameObject go) =>
        {
            // The callbacks may be unset, so a click with none assigned does nothing.
            if (OnUseFacebookAccount != null)
            {
                OnUseFacebookAccount.Invoke();
            }
        };
        // Dragging off the Facebook button logs out an existing Facebook session.
        UIEventListener.Get(_GoButtons[0]).onDragOut = (GameObject go) =>
        {
            if (FB.IsLoggedIn)
            {
                FB.Logout();
            }
        };
        UIEventListener.Get(_GoButtons[1]).onClick = (GameObject go) =>
        {
            _GoTestLoginDialog[0].SetActive(true);
        };
        UIEventListener.Get(_GoTestLoginDialog[2]).onClick = (GameObject go) =>
        {
            _GoTestLoginDialog[0].SetActive(false);
        };
        UIEventListener.Get(_GoTestLoginDialog[3]).onClick = (GameObject go) =>
        {
            _GoTestLoginDialog[0].SetActive(false);
            if (OnUseUserAccount != null)
            {
                OnUseUserAccount.Invoke();
            }
        };
    }

    private void OnInputUserAccount()
    {
        SetActivePage(LoginUI.ActivePage.InputUserAccount);
    }

    /// <summary>
    /// Init shows only the Facebook button and InputUserAccount hides both buttons; both close the
    /// dialog. The mask cases change only the mask and leave the buttons as they are.
    /// </summary>
    public void SetActivePage(LoginUI.ActivePage state)
    {
        switch (state)
        {
            case LoginUI.ActivePage.Init:
                _GoButtons[0].SetActive(true);
                _GoButtons[1].SetActive(false);
                _GoTestLoginDialog[0].SetActive(false);
                break;
            case LoginUI.ActivePage.InputUserAccount:
                _GoButtons[0].SetActive(false);
                _GoButtons[1].SetActive(false);
                _GoTestLoginDialog[0].SetActive(false);
                break;
            case LoginUI.ActivePage.ShowMask:
                _GoMask01.SetActive(true);
                break;
            case LoginUI.ActivePage.HideMask:
                _GoMask01.SetActive(false);
                break;
        }
    }
}
