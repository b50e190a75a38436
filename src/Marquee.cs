/*
 * Scrolls queued text messages from right to left across the screen, one at a time. Awake
 * registers the single instance and starts the DoUpdate coroutine. DoUpdate takes the head of
 * Messages, places the label off the right edge, moves it each frame until it passes the end
 * point, then removes it; Run only appends. TurnMessage is a separate coroutine that queues table
 * messages 4 to 7, each at most every 30 seconds, when the marquee is idle, depending on the live
 * state from Login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Marquee : MonoBehaviour
{
  public static Marquee Instance;
  private List<string> Messages = new List<string>();
  private UILabel _controlComponent;
  private UISprite _controlBackground;
  private Vector3 _StartPos;
  private Vector3 _EndPos;
  private Vector3 _backgroundPos;
  private int _backgroundSideWidth;

  private void Awake()
  {
    Marquee.Instance = this;
    this.SetControlComponent((UILabel) null);
  }

  public void SetControlComponent(UILabel component)
  {
    this._controlComponent = this.transform.Find("Label").GetComponent<UILabel>();
    this._controlBackground = this.transform.Find("Label/BOD_010").GetComponent<UISprite>();
    if ((bool) ((UnityEngine.Object) this._controlBackground))
    {
      this._backgroundPos = this._controlBackground.transform.localPosition;
      // The background's extra width over the label, kept so the background can be resized to fit
      // each message.
      this._backgroundSideWidth = this._controlBackground.width - this._controlComponent.width;
    }
    this.InitControlConmponent(string.Empty);
    this.StartCoroutine(this.DoUpdate());
  }

  private void InitControlConmponent(string text)
  {
    if (!(bool) ((UnityEngine.Object) this._controlComponent))
      return;
    // On screens narrower than 960 both the start and end points move 80 units further out.
    int num = Screen.width < 960 ? 80 : 0;
    this._controlComponent.text = text;
    int width = this._controlComponent.width;
    this._StartPos = this._controlComponent.transform.localPosition;
    // Example: an 800-wide screen gives a left-edge start of 400 + 80 = 480, and a 300-wide label
    // gives an end of -400 - 80 - 300 = -780.
    this._StartPos.x = (float) (Screen.width / 2 + num);
    this._controlComponent.pivot = UIWidget.Pivot.Left;
    this._controlComponent.transform.localPosition = this._StartPos;
    // The label is placed by its left edge, then the pivot becomes Right and _StartPos is re-read,
    // so all motion from here uses the Right-pivot position.
    this._controlComponent.pivot = UIWidget.Pivot.Right;
    this._StartPos = this._controlComponent.transform.localPosition;
    this._EndPos = this._StartPos;
    this._EndPos.x = (float) (-Screen.width / 2 - num - width);
    if (!(bool) ((UnityEngine.Object) this._controlBackground))
      return;
    this._controlBackground.pivot = UIWidget.Pivot.Right;
    // The background is stretched to the label's new width plus the stored side width.
    this._controlBackground.width = this._controlComponent.width + this._backgroundSideWidth;
    this._controlBackground.transform.localPosition = new Vector3((float) (this._backgroundSideWidth / 2), this._backgroundPos.y, 0.0f);
  }

  private void PlayControlConmponent()
  {
    // Moves 200 units per second, but a frame counts as at most 1/30 s, so one long frame moves
    // the text at most about 6.7 units.
    this._StartPos.x -= Mathf.Min(Time.deltaTime, 1f / 30f) * 200f;
    this._controlComponent.transform.localPosition = this._StartPos;
    if (!(bool) ((UnityEngine.Object) this._controlBackground))
      return;
    this._controlBackground.transform.localPosition = new Vector3((float) (this._backgroundSideWidth / 2), this._backgroundPos.y, 0.0f);
  }

  private IEnumerator DoUpdate()
  {
    // Without a label the coroutine ends at once and queued messages are never shown.
    if ((bool) ((UnityEngine.Object) this._controlComponent))
    {
      while (true)
      {
        if (this.Messages.Count > 0)
        {
          this.InitControlConmponent(this.Messages[0]);
          this._controlComponent.enabled = true;
          // Scrolls until _StartPos.x drops below _EndPos.x.
          do
          {
            yield return (object) 0;
            this.PlayControlConmponent();
          }
          while ((double) this._EndPos.x <= (double) this._StartPos.x);
          // The message is removed only after scrolling ends, so MessageCount stays above zero
          // while it is on screen.
          this.Messages.RemoveAt(0);
          yield return (object) 0;
        }
        else
        {
          this._controlComponent.enabled = false;
          yield return (object) 0;
        }
      }
    }
  }

  public void Run(string message)
  {
    this.Messages.Add(message);
  }

  public int MessageCount
  {
    get
    {
      return this.Messages.Count;
    }
  }

  public static void RunMessageId(int id)
  {
    R_Marquee data = TableData.GetData<R_Marquee>(id, true);
    if (data == null || string.IsNullOrEmpty(data.Message))
      return;
    CommonFunction.DebugMsg(string.Format("跑馬燈訊息  編號={0}\n{1}", (object) id, (object) data.Message));
    Marquee.Instance.Run(data.Message);
  }

  public static IEnumerator TurnMessage()
  {
    // Rows 4 to 7 are loaded once; a missing row or an empty message is skipped on every pass.
    R_Marquee[] datalist = new R_Marquee[4];
    datalist[0] = TableData.GetData<R_Marquee>(4, true);
    datalist[1] = TableData.GetData<R_Marquee>(5, true);
    datalist[2] = TableData.GetData<R_Marquee>(6, true);
    datalist[3] = TableData.GetData<R_Marquee>(7, true);
    yield return (object) new WaitForSeconds(3f);
    // All timers start at now, so each message is due on the first pass after the 3-second wait.
    DateTime[] turnTimes = new DateTime[4];
    turnTimes[0] = DateTime.Now;
    turnTimes[1] = DateTime.Now;
    turnTimes[2] = DateTime.Now;
    turnTimes[3] = DateTime.Now;
    while (true)
    {
      for (int i = 0; i < datalist.Length; ++i)
      {
        // Only queues while nothing is queued or scrolling; after one Run the count is 1, so the
        // rest of this pass is skipped.
        if (datalist[i] != null && !string.IsNullOrEmpty(datalist[i].Message) && (Marquee.Instance.MessageCount == 0 && DateTime.Now >= turnTimes[i]))
        {
          // Break runs the message and continue skips it: 4 and 6 need the open-live reply
          // received with live open, 5 needs it received with live closed, 7 always runs, and any
          // other ID never does.
          switch (datalist[i].ID)
          {
            case 4:
              if (Login.Instance.IsReceivedOpenLive && Login.Instance.IsOpenLive)
                break;
              continue;
            case 5:
              if (Login.Instance.IsReceivedOpenLive && !Login.Instance.IsOpenLive)
                break;
              continue;
            case 6:
              if (Login.Instance.IsReceivedOpenLive && Login.Instance.IsOpenLive)
                break;
              continue;
            case 7:
              break;
            default:
              continue;
          }
          Marquee.Instance.Run(datalist[i].Message);
          // A message that has run is due again 30 seconds later.
          turnTimes[i] = DateTime.Now.AddSeconds(30.0);
        }
      }
      // Yielding a plain value resumes on the next frame.
      yield return (object) 2;
    }
  }
}
