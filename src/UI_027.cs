/*
 * Shows a short message in a panel that drifts upward and fades, then hides itself. Show resets
 * the panel and starts the Rise state. Update moves the panel by 0.3 units per second and, over
 * the last 0.75 s of the 1.5 s run, lowers alpha linearly from 1 to 0. For example, at 1.125 s the
 * alpha is 0.5. When the timer reaches 1.5 s, the state becomes Finish, and each later frame asks
 * MessageUI to hide.
 */
using UnityEngine;

public class UI_027 : UIControl   //通用提示訊息
{
    private const float APHLA_TIME = 1.5f;

    private GameObject m_UIObj;
    private UIPanel m_Panel;

    private UILabel m_Label;

    public enum eAction
    {
        Null,
        Rise,
        Finish
    }
    private eAction m_Action;

    private float m_Timer;

    private void Update()
    {
        switch(m_Action)
        {
            case eAction.Null:
                break;
            case eAction.Rise:
                m_Panel.transform.Translate(new Vector3(0f, Time.deltaTime * 0.3f, 0f));
                if (m_Timer >= 0.75f)
                {
                    m_Panel.alpha = (APHLA_TIME - m_Timer) / 0.75f;
                }
                m_Timer += Time.deltaTime;
                if(m_Timer >= APHLA_TIME)
                {
                    m_Timer = 0f;
                    m_Action = eAction.Finish;
                }
                break;
            case eAction.Finish:
                UIStation.Class<MessageUI>().Hide();
                break;
        }
    }

    protected override void Create()
    {
        m_UIObj = this.transform.FindChild("UI_027(Clone)").gameObject;
        m_Panel = m_UIObj.GetComponent<UIPanel>();
        m_Label = m_UIObj.GetComponent<UILabel>("L01");
    }

    public void Show(string iStr)
    {
        m_Action = eAction.Rise;
        m_Timer = 0f;
        m_Panel.alpha = 1.0f;
        m_Panel.transform.localPosition = Vector3.zero;
        m_Label.text = iStr;
    }


}
