/*
 * Attach puts a UI_SignupFeeLack on the second prefab object. Create caches it and assigns
 * OnVisible to EventHandler.OnShowForm, replacing any earlier handler, so each show refreshes the
 * prompt.
 */
using System;
using UnityEngine;

public class SignupFeeLackUI : UIController, IUIPrefab
{
    private UI_SignupFeeLack _uiSignupFeeLack;
    protected GameObject SignupFeeLackView;

    void IUIPrefab.Attach(GameObject[] go)
    {
        SignupFeeLackView = go[1]; // The first objec is control
        SignupFeeLackView.AddComponent<UI_SignupFeeLack>();
    }

    protected override void Create()
    {
        this._uiSignupFeeLack = this.SignupFeeLackView.GetComponent<UI_SignupFeeLack>();
        EventHandler.OnShowForm = OnVisible;
    }

    private void OnVisible()
    {
        this._uiSignupFeeLack.UpdatePrompt();
    }
}
