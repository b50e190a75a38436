/*
 * Shows one of three label layouts chosen through ShowLabelPage and, on submit, posts a feed built
 * from an R_FBFeed row through FBController. OnSubmitFacebookMessage is raised from the feed
 * callback. Setting WinQuestuions or WinChallengers stores the value and writes it to its label,
 * and the submit click reads those stored values. In simulate mode the submit button is hidden by
 * ShowLabelPage and its click returns early.
 */
using UnityEngine;
using Facebook;

public class PostFacebookMessageViewPage : ViewPageBase {
	private GameObject[] _buttons = new GameObject[2];
	private GameObject[] _GoLables = new GameObject[3];
	/// <summary>
	/// Starts at byte.MaxValue, so a submit before ShowLabelPage is set takes the WinQuestuions row
	/// path, not row 100.
	/// </summary>
	private byte _showLabelPage = byte.MaxValue;
	private byte _WinQuestuions;
	private uint _WinChallengers;
	private UILabel _winQuestuions;
	private UILabel _winChallengers;

	public System.Action OnCancelFacebookMessage;
	public System.Action OnSubmitFacebookMessage;

	public PostFacebookMessageViewPage(GameObject view)
		: base(view)
	{
		_GoLables[0] = transform.Find("L02").gameObject;
		_GoLables[1] = transform.Find("L05").gameObject;
		_GoLables[2] = transform.Find("L06").gameObject;
		_buttons[0] = transform.Find("B01").gameObject;
		_buttons[1] = transform.Find("B02").gameObject;
		_winQuestuions = transform.Find("L03").GetComponent<UILabel>();
		_winChallengers = transform.Find("L04").GetComponent<UILabel>();

		UIEventListener.Get(_buttons[0]).onClick = (go) => 	{ if (OnCancelFacebookMessage != null) OnCancelFacebookMessage(); };
		UIEventListener.Get(_buttons[1]).onClick = (go) =>	{
			if (Login.Instance.IsOpenSimulate) return ;
			R_FBFeed rData = null;
			// Page 0 reads the fixed row 100; every other page reads the row whose id equals the
			// WinQuestuions value, so 7 reads row 7.
			if (_showLabelPage == 0)
			{
				rData = TableData.GetData<R_FBFeed>(100);
			}
			else
			{
				rData = TableData.GetData<R_FBFeed>(_WinQuestuions);
			}
			// When no row comes back, nothing is posted and OnSubmitFacebookMessage is not raised
			// for this click.
			if (rData != null) {
				string caption = rData.Caption;
				// Content is used as a format string with _WinChallengers as {0}, so "beat {0}"
				// with 12 gives "beat 12".
				string content = string.Format(rData.Content, _WinChallengers);
				string url = rData.PictureUrl;
				FBController.Instance.Feed(AppSettings.FBFeedLinkUrl, caption, string.Empty, content, url, CallbackFBFeed);
			}
		};
	}

	/// <summary>
	/// The result is not inspected, so the handler is raised whatever the feed call reports.
	/// </summary>
	private void CallbackFBFeed(FBResult result) {
		if (OnSubmitFacebookMessage != null) OnSubmitFacebookMessage();

	}
	public byte WinQuestuions {
		get { return _WinQuestuions; }
		set {
			_WinQuestuions = value;
			_winQuestuions.text = value.ToString();
		}
	}

	public uint WinChallengers {
		get { return _WinChallengers; }
		set {
			_WinChallengers = value;
			_winChallengers.text = value.ToString();
		}
	}

	public byte ShowLabelPage {
		set {
			_showLabelPage = value;
			// Visibility is refreshed on every set: the button is hidden while IsOpenSimulate is
			// true.
			_buttons[1].SetActive(Login.Instance.IsOpenSimulate == false);
			// Values above 2 only store the page and refresh the button; the label objects keep
			// their previous visibility.
			switch (value) {
				case 0:
					_GoLables[0].SetActive(false);
					_GoLables[1].SetActive(false);
					_GoLables[2].SetActive(true);
					_winQuestuions.gameObject.SetActive(false);
					_winChallengers.gameObject.SetActive(false);
					break;
				case 1:
					_GoLables[0].SetActive(true);
					_GoLables[1].SetActive(false);
					_GoLables[2].SetActive(false);
					_winQuestuions.gameObject.SetActive(true);
					_winChallengers.gameObject.SetActive(true);
					break;
				case 2:
					_GoLables[0].SetActive(false);
					_GoLables[1].SetActive(true);
					_GoLables[2].SetActive(false);
					_winQuestuions.gameObject.SetActive(false);
					_winChallengers.gameObject.SetActive(false);
					break;
			}
		}
	}
}
