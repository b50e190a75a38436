/*
 * A modal dialog with a title, scrollable content, a countdown label and up to three buttons,
 * configured through its properties by the code that opens it. A click hides the dialog and, when
 * an Owner is set, passes the clicked button's index to the Action callback, then calls
 * DialogDialog.Hide. When WaitSeconds is positive, enabling the object hides all buttons and
 * counts down once per second before starting _Wait. With no countdown, a set _Wait starts at
 * once. MessageDialogWindowUIIsland repeats the same behaviour as a separate component.
 */
using System;
using System.Collections;
using UnityEngine;

using TalteNo;

public class MessageDialogWindowUI : MonoBehaviour
{
    /// <summary>
    /// Gates only the callback. With no owner, a click still closes the dialog but never calls
    /// _action.
    /// </summary>
    private MonoBehaviour _owner;

    /// <summary>
    /// Contains one argument that represents index of action button.
    /// </summary>
    private Action<int> _action;

    /// <summary>
    /// Holds buttons B01 to B03. B01 serves the single-button layout, and B02 and B03 the
    /// two-button layout.
    /// </summary>
    private GameObject[] _actionButtons = new GameObject[3];
    private UILabel[] _actionLabels = new UILabel[3];

    private float _WaitSeconds;
    private UIWidget.Pivot pivotValue;
    /// <summary>
    /// Started on enable or after the countdown, and cleared on click and on disable, so it must be
    /// set again before each showing.
    /// </summary>
    public IEnumerator _Wait;

    private UILabel TitleLabel;
    private UILabel ContentLabel;

    private UILabel _WaitSecondsLabel;

    private UnityEngine.GameObject _button;

    private Vector3[] _buttonPositions = new Vector3[3];

    private void Awake()
    {
        PrefabControl prefab = transform.GetComponent<PrefabControl>();
        Transform ts = transform;

        ts.localPosition = Vector3.zero;
        ts.localEulerAngles = Vector3.zero;
        // Scale 1.2 is applied here and again in OnEnable for each showing.
        ts.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        // Child paths are fixed, and the countdown label sits under the content label. A missing
        // child makes FindChild return null, and the following GetComponent call then throws.
        TitleLabel = transform.FindChild("L01").GetComponent<UILabel>();
        ContentLabel = transform.FindChild("ScrollView/L04").GetComponent<UILabel>();
        ContentLabel.pivot = pivotValue;
        _WaitSecondsLabel = transform.FindChild("ScrollView/L04/L05").GetComponent<UILabel>();

        for (int i = 0; i < _actionButtons.Length; i++)
        {
            // i + 1 yields the names B01, B02 and B03, and every button's click goes to OnClicked.
            _actionButtons[i] = transform.FindChild(string.Format("B0{0}", i + 1)).gameObject;
            _actionLabels[i] = _actionButtons[i].transform.FindChild("Label").GetComponent<UILabel>();
            UIEventListener.Get(_actionButtons[i]).onClick = OnClicked;
        }
    }

    private void OnClicked(GameObject go)
    {
        // Deactivating first runs OnDisable, which clears _Wait before the callback runs.
        gameObject.SetActive(false);

        if (_owner != null)
        {
            try
            {
                if (_action != null)
                {
                    // The index is the button's slot, e.g. 0 for B01 and 2 for B03. Any other
                    // object gives -1, and then no call is made.
                    int index = Array.IndexOf(_actionButtons, go);

                    if (index >= 0)
                        _action(index);
                }
            }
            catch (Exception ex)
            {
                // Callback exceptions are logged so the dialog is still hidden below.
                Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            }
        }
        
            _Wait = null;

        DialogDialog.Hide(gameObject);
    }

    private void OnEnable()
    {
        gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        // With no countdown, a pending _Wait starts at once. A positive countdown runs NumWait,
        // which starts _Wait at its end. With neither, nothing starts.
        if (_Wait != null && _WaitSeconds <= 0.0f)
        {
            StartCoroutine(_Wait);
        }
        else if (_WaitSeconds > 0.0f)
        {
            StartCoroutine(NumWait(_WaitSeconds));
        }
    }

    private IEnumerator NumWait(float Value)
    {
        _actionButtons[0].SetActive(false);
        _actionButtons[1].SetActive(false);
        _actionButtons[2].SetActive(false);

        _WaitSecondsLabel.text = Value.ToString();

        // Example: Value 3 shows 3, then 2, 1 and 0 at one-second steps. The flag is set at 1 and
        // again at 0, and then _Wait starts.
        while (Value > 0)
        {
            yield return new WaitForSeconds(1f);
            Value--;

            if (Value <= 1)
            {
                // Set once the remaining count reaches 1 or less.
                CommonObject<FBBattleFight>.Object.Isnot_Responses_Invite = true;
            }

            _WaitSecondsLabel.text = Value.ToString();
        }
        
            StartCoroutine(_Wait);
    }

    private void OnDisable()
    {
        _Wait = null;

        StopCoroutine(NumWait(0));
    }

    #region Properties

    public string Title
    {
        get { return TitleLabel.text; }
        set
        {
            if (value == null)
                value = string.Empty;

            TitleLabel.text = value;
        }
    }

    public string Content
    {
        get { return ContentLabel.text; }
        set
        {
            if (value == null)
                value = string.Empty;

            ContentLabel.text = value;

            // Clears the countdown text. NumWait rewrites it when a countdown runs.
            _WaitSecondsLabel.text = string.Empty;
        }
    }
   
    public MonoBehaviour Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

    public UIWidget.Pivot PivotValue
    {
        get { return pivotValue; }
        // Needs Awake to have found ContentLabel. Awake also applies the stored pivot when the
        // label is found.
        set 
        {
            pivotValue = value; 
            ContentLabel.pivot = pivotValue;
        }
    }
   
    public Action<int> Action
    {
        set
        {
            // A null callback falls back to the single-button layout. A non-null one leaves button
            // visibility as it is.
            if (value == null)
            {
                _actionButtons[0].SetActive(true);
                _actionButtons[1].SetActive(false);
                _actionButtons[2].SetActive(false);
            }

            _action = value;
        }
    }

    public float WaitSeconds
    {
        get { return _WaitSeconds; }
        set { _WaitSeconds = value; }
    }

    public string[] ActionLabel
    {
        set
        {
            // One label uses B01. Two labels use B02 and B03, e.g. {"Yes","No"} puts Yes on B02
            // and No on B03. Any other length shows only B01 and leaves its text unchanged. A null
            // array throws at value.Length.
            switch (value.Length)
            {
                case 1:
                    _actionButtons[0].SetActive(true);
                    _actionButtons[1].SetActive(false);
                    _actionButtons[2].SetActive(false);

                    _actionLabels[0].text = value[0];
                    break;

                case 2:
                    _actionButtons[0].SetActive(false);
                    _actionButtons[1].SetActive(true);
                    _actionButtons[2].SetActive(true);

                    _actionLabels[1].text = value[0];
                    _actionLabels[2].text = value[1];
                    break;

                default:
                    _actionButtons[0].SetActive(true);
                    _actionButtons[1].SetActive(false);
                    _actionButtons[2].SetActive(false);
                    break;
            }
        }
    }
    #endregion
}

/// <summary>
/// Same dialog as MessageDialogWindowUI, with identical fields, child paths, countdown and button
/// layouts, kept as its own component type.
/// </summary>
public class MessageDialogWindowUIIsland : MonoBehaviour
{
    private MonoBehaviour _owner;

    /// <summary>
    /// Contains one argument that represents index of action button.
    /// </summary>
    private Action<int> _action;

    private GameObject[] _actionButtons = new GameObject[3];
    private UILabel[] _actionLabels = new UILabel[3];

    private float _WaitSeconds;
    private UIWidget.Pivot pivotValue;
    public IEnumerator _Wait;

    private UILabel TitleLabel;
    private UILabel ContentLabel;

    private UILabel _WaitSecondsLabel;

    private UnityEngine.GameObject _button;

    private Vector3[] _buttonPositions = new Vector3[3];

    private void Awake()
    {
        PrefabControl prefab = transform.GetComponent<PrefabControl>();
        Transform ts = transform;

        ts.localPosition = Vector3.zero;
        ts.localEulerAngles = Vector3.zero;
        ts.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        TitleLabel = transform.FindChild("L01").GetComponent<UILabel>();
        ContentLabel = transform.FindChild("ScrollView/L04").GetComponent<UILabel>();
        ContentLabel.pivot = pivotValue;
        _WaitSecondsLabel = transform.FindChild("ScrollView/L04/L05").GetComponent<UILabel>();

        for (int i = 0; i < _actionButtons.Length; i++)
        {
            _actionButtons[i] = transform.FindChild(string.Format("B0{0}", i + 1)).gameObject;
            _actionLabels[i] = _actionButtons[i].transform.FindChild("Label").GetComponent<UILabel>();
            UIEventListener.Get(_actionButtons[i]).onClick = OnClicked;
        }
    }

    /// <summary>
    /// As in MessageDialogWindowUI, it closes first, calls the callback with the button index only
    /// when an owner is set, then hides through DialogDialog.
    /// </summary>
    private void OnClicked(GameObject go)
    {
        gameObject.SetActive(false);

        if (_owner != null)
        {
            try
            {
                if (_action != null)
                {
                    int index = Array.IndexOf(_actionButtons, go);

                    if (index >= 0)
                        _action(index);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            }
        }
        
            _Wait = null;

        DialogDialog.Hide(gameObject);
    }

    private void OnEnable()
    {
        gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        if (_Wait != null && _WaitSeconds <= 0.0f)
        {
            StartCoroutine(_Wait);
        }
        else if (_WaitSeconds > 0.0f)
        {
            StartCoroutine(NumWait(_WaitSeconds));
        }
    }

    private IEnumerator NumWait(float Value)
    {
        // Hides all three buttons for the whole countdown, and NumWait itself never shows them
        // again.
        _actionButtons[0].SetActive(false);
        _actionButtons[1].SetActive(false);
        _actionButtons[2].SetActive(false);

        _WaitSecondsLabel.text = Value.ToString();

        while (Value > 0)
        {
            yield return new WaitForSeconds(1f);
            Value--;

            if (Value <= 1)
            {
                // Set once the remaining count reaches 1 or less, as in the other dialog.
                CommonObject<FBBattleFight>.Object.Isnot_Responses_Invite = true;
            }

            _WaitSecondsLabel.text = Value.ToString();
        }
        
            StartCoroutine(_Wait);
    }

    private void OnDisable()
    {
        _Wait = null;

        StopCoroutine(NumWait(0));
    }

    #region Properties

    public string Title
    {
        get { return TitleLabel.text; }
        set
        {
            if (value == null)
                value = string.Empty;

            TitleLabel.text = value;
        }
    }

    public string Content
    {
        get { return ContentLabel.text; }
        set
        {
            if (value == null)
                value = string.Empty;

            ContentLabel.text = value;

            _WaitSecondsLabel.text = string.Empty;
        }
    }
   
    public MonoBehaviour Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

    public UIWidget.Pivot PivotValue
    {
        get { return pivotValue; }
        set 
        {
            pivotValue = value; 
            ContentLabel.pivot = pivotValue;
        }
    }
   
    public Action<int> Action
    {
        set
        {
            if (value == null)
            {
                _actionButtons[0].SetActive(true);
                _actionButtons[1].SetActive(false);
                _actionButtons[2].SetActive(false);
            }

            _action = value;
        }
    }

    public float WaitSeconds
    {
        get { return _WaitSeconds; }
        set { _WaitSeconds = value; }
    }

    public string[] ActionLabel
    {
        set
        {
            // Same layout rule as MessageDialogWindowUI: one label goes on B01, two go on B02 and
            // B03, and any other length shows B01 only.
            switch (value.Length)
            {
                case 1:
                    _actionButtons[0].SetActive(true);
                    _actionButtons[1].SetActive(false);
                    _actionButtons[2].SetActive(false);

                    _actionLabels[0].text = value[0];
                    break;

                case 2:
                    _actionButtons[0].SetActive(false);
                    _actionButtons[1].SetActive(true);
                    _actionButtons[2].SetActive(true);

                    _actionLabels[1].text = value[0];
                    _actionLabels[2].text = value[1];
                    break;

                default:
                    _actionButtons[0].SetActive(true);
                    _actionButtons[1].SetActive(false);
                    _actionButtons[2].SetActive(false);
                    break;
            }
        }
    }
    #endregion
}
