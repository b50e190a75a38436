/*
 * Holds the player's chosen provoke ID and opens or hides the ProvokeUI window. Setting
 * PlayerProvokeID calls OnPlayerProvoke, which UI_result sets by plain assignment, replacing any
 * earlier handler.
 */
using UnityEngine;

public class Provoke 
{
    public UIEventListener.VoidDelegate OnSelectedProvoke;
    public System.Action OnPlayerProvoke;

    private ProvokeUI _uiProvoke;
    private ushort _playerProvokeID;

    public ushort PlayerProvokeID
    {
        get { return _playerProvokeID; }
        // Notifies on every write, even when the ID is unchanged or set to 0.
        set
        {
            _playerProvokeID = value;
            if (OnPlayerProvoke != null)
            {
                OnPlayerProvoke();
            }
        }
    }

    public void Show()
    {
        _uiProvoke = UIStation.Class<ProvokeUI>();
        _uiProvoke.Show();
    }
    public void Close()
    {

        // The implicit bool test skips Hide when Show has never assigned the window.
        if (_uiProvoke)
        {
            _uiProvoke.Hide();
        }
    }
}
