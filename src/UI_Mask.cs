/*
 * Runs a step-by-step tutorial overlay. Five textures frame a clear rectangle, and a talk bubble
 * explains each step. InitMaskData fills a list of MaskData steps for the chosen type and sets
 * m_State to 0. Each m_State assignment either applies that step's rectangle, bubble and text, or
 * ends the guide once it runs past the last step. Steps advance through their own callback: clicks
 * on the overlay, the public OnNext or the skip button. OnColliderClick and SetData tell the step
 * kinds apart by the callback's method name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Mask : UIControl
{
    /// <summary>
	/// 新手引導遮罩
	/// </summary>
	private const int SIDE = 4096;
    private const int TEXTURE_COUNT = 5;

    private GameObject m_UIObj;

    /// <summary>
    /// Inspector values that EditorSet copies into the hole rectangle.
    /// </summary>
    public int Size_W = 200;
    public int Size_H = 200;
    #region 手機測試
    public int Pos_X = 0;
    public int Pos_Y = 0;
    #endregion
    #region 拆分貼圖

    /*
     *  Center
     *  ==============
     *  =    =      = =
     *  = L  =      = =
     *  =    =      = =
     *  ==============
     *  = Top    = = =
     *  ==============
     *  =Bottom  = = =
     *  ==============
     * */
    #endregion
    private UITexture[] m_TextureAy = new UITexture[TEXTURE_COUNT];
    private UIButton m_BtnJump;
    private Transform m_Trans_Talk;
    private UISprite m_Sprite_Talk;
    private UILabel m_Label_Talk;
    private int X;
    private int Y;
    private int Width;
    private int Height;
    private bool IsRefres;
    private List<MaskData> m_MaskList = new List<MaskData>();
    private eMaskType m_Type;
    private int State;

    /// <summary>
    /// The text is assigned first so the bubble is sized from the label's new size. Width and
    /// height are swapped because SetData rotates the bubble sprite 90 or 270 degrees about z.
    /// </summary>
    public string m_TalkStr
    {
        set
        {
            m_Label_Talk.text = value;
            m_Sprite_Talk.height = m_Label_Talk.width + 50;
            m_Sprite_Talk.width = m_Label_Talk.height + 100;
        }
    }
    public int m_X
    {
        get { return X; }
        set
        {
            X = value;

        }
    }
    public int m_Y
    {
        get { return Y; }
        set
        {
            Y = value;
        }
    }
    public int m_Width
    {
        get { return Width; }
        set
        {
            // Odd sizes are rounded up to even so the halves used in SetSideTexture are exact. For
            // example, 377 becomes 378, giving 189 on each side of the centre.
            Width = value % 2 == 1 ? value + 1 : value;
        }
    }
    public int m_Height
    {
        get { return Height; }
        set
        {
            Height = value % 2 == 1 ? value + 1 : value;
        }
    }
    /// <summary>
    /// State is stored before the bounds check because SetData reads m_MaskList[m_State]. Any value
    /// at or beyond the step count ends the guide. It then hides MaskUI and sends the type as a
    /// ushort. It also ends FightGuide for Battle.
    /// </summary>
    public int m_State
    {
        get { return State; }
        set
        {
            State = value;
            // An empty list ends the guide straight away, as for a type with no steps such as Max.
            if (State >= m_MaskList.Count)
            {
                Debug.Log("新手引導結束");
                UIStation.Class<MaskUI>().Hide();

                PlayerControl.CurrentControl.Send_ChangeMask((ushort)m_Type);
                if (m_Type == eMaskType.Battle)
                {
                    CommonObject<FightGuide>.Object.EndGuide();
                }
                return;
            }
            SetData(m_MaskList[value]);
        }
    }

    protected override void Create()
    {
        // The Center texture must sit at index 0, because SetData toggles m_TextureAy[0]'s
        // collider.
        m_UIObj = transform.FindChild("UI_Mask(Clone)").gameObject;
         
        m_TextureAy[0] = m_UIObj.GetComponent<UITexture>("Center");
        // All five frame pieces share one click handler, and it filters by step kind.
        UIEventListener.Get(m_TextureAy[0].gameObject).onClick = OnColliderClick;
        m_TextureAy[1] = m_UIObj.GetComponent<UITexture>("Right");
        UIEventListener.Get(m_TextureAy[1].gameObject).onClick = OnColliderClick;
        m_TextureAy[2] = m_UIObj.GetComponent<UITexture>("Left");
        UIEventListener.Get(m_TextureAy[2].gameObject).onClick = OnColliderClick;
        m_TextureAy[3] = m_UIObj.GetComponent<UITexture>("Top");
        UIEventListener.Get(m_TextureAy[3].gameObject).onClick = OnColliderClick;
        m_TextureAy[4] = m_UIObj.GetComponent<UITexture>("Bottom");
        UIEventListener.Get(m_TextureAy[4].gameObject).onClick = OnColliderClick;
        m_BtnJump = m_UIObj.RegisterBtn("B00", OnJumpBtnClick);
        m_Trans_Talk = m_UIObj.FindChild("G01");
        m_Sprite_Talk = m_UIObj.GetComponent<UISprite>("G01/Sprite_Talk");
        m_Label_Talk = m_UIObj.GetComponent<UILabel>("G01/Label");
    }

    private void EditorSet()
    {
        m_X = Pos_X;
        m_Y = Pos_Y;
        m_Width = Size_W;
        m_Height = Size_H;
    }

    private void Refresh()
    {
        for (int i = 0; i < TEXTURE_COUNT; i++)
        {
            SetSideTexture(m_TextureAy[i]);
        }
    }

    /// <summary>
    /// Each piece is sized by its GameObject name. For a hole at (387,200) of size 250x250, Center
    /// is 250x250 at (387,200). Right and Left are 1923 wide and 4096 tall at x 512 and 262. Top
    /// and Bottom are 250 wide and 1923 tall at y 325 and 75. An unmatched name gets zero size at
    /// the origin.
    /// </summary>
    private void SetSideTexture(UITexture iTexture)
    {
        Vector3 _Pos = Vector3.zero;
        int _width = 0, _height = 0;
        switch (iTexture.name)
        {
            case "Center":
                _width = m_Width;
                _height = m_Height;
                _Pos = new Vector3(m_X, m_Y, 0);
                break;
            case "Right":
            case "Left":
                _width = (SIDE - m_Width) / 2;
                _height = SIDE;
                _Pos = new Vector3(m_X + (iTexture.name == "Right" ? (m_Width / 2) : -(m_Width / 2)), m_Y, 0);
                break;
            case "Top":
            case "Bottom":
                _width = m_Width;
                _height = (SIDE - m_Height) / 2;
                _Pos = new Vector3(m_X, m_Y + (iTexture.name == "Top" ? (m_Height / 2) : -(m_Height / 2)), 0);
                break;

        }
        iTexture.transform.localPosition = _Pos;
        iTexture.width = _width;
        iTexture.height = _height;
        iTexture.enabled = true;
    }

    /// <summary>
    /// Runs the current step's own callback. Steps using OnNext_Click advance only when this is
    /// called from outside, because collider clicks ignore them.
    /// </summary>
    public void OnNext()
    {
        m_MaskList[m_State].OnNext();
    }

    private void OnColliderClick(GameObject iObj)
    {
        // Overlay clicks advance only OnNext_Nothing and OnNext_BattleStart steps. The test uses
        // method names, so renaming those methods changes which steps respond.
        if (m_MaskList[m_State].OnNext.Method.Name != "OnNext_Nothing"
            && m_MaskList[m_State].OnNext.Method.Name != "OnNext_BattleStart")
        {
            return;
        }

        Debug.Log("OnColliderClick");
        OnNext();
    }

    private void OnJumpBtnClick(GameObject iObj)
    {
        // Jumping to the count goes straight to the setter's end-of-guide path.
        m_State = m_MaskList.Count;
    }

    public void InitMaskData(eMaskType iType)
    {
        // Clearing first keeps a repeated call from appending a second copy of the steps.
        m_MaskList.Clear();

        m_Type = iType;
        switch (m_Type)
        {
            case eMaskType.Skill:
                // Arguments are the hole centre X and Y, hole width and height, bubble side,
                // bubble position, text, and the callback that advances the step.
                m_MaskList.Add(new MaskData(305, -235, 377, 182
                    , MaskData.eTalkSide.RightBottom, new Vector3(21f, -74f)
                    , "挑戰成績變好的技巧在這裡"
                    , OnNext_Click));
                m_MaskList.Add(new MaskData(-8, 87, 917, 259
                    , MaskData.eTalkSide.LeftTop, new Vector3(202f, -100)
                    , "透過等級提升可以學習更多課外輔導，答題比賽會有助力，多多提升等級吧~將能學會更多強力技能"
                    , OnNext_Nothing));
                break;
            case eMaskType.Battle:
                m_MaskList.Add(new MaskData(387, 200, 250, 250
                    , MaskData.eTalkSide.RightTop, new Vector3(122f, -33f)
                    , "我是傳說中很神的啟蒙導師以下會進行答題模擬教學請放心勝負不影響金幣與經驗值的獲得"
                    , OnNext_Nothing));
                m_MaskList.Add(new MaskData(-387, 200, 250, 250
                    , MaskData.eTalkSide.LeftTop, new Vector3(-122f, 6)
                    , "你在這裡，點頭像可以發送對話"
                    , OnNext_Nothing));
                m_MaskList.Add(new MaskData(387, 200, 250, 250
                    , MaskData.eTalkSide.RightTop, new Vector3(122f, 6)
                    , "你的對手在這裡"
                    , OnNext_Nothing));
                // This step hands control to the battle tutorial through OnNext_BattleStart.
                m_MaskList.Add(new MaskData(-288, 27, 250, 250
                    , MaskData.eTalkSide.LeftBottom, new Vector3(37f, 201f)
                    , "答題限制時間，答題愈快得分愈高"
                    , OnNext_BattleStart));
                m_MaskList.Add(new MaskData(0, 65, 560, 300
                    , MaskData.eTalkSide.RightTop, new Vector3(-245f, -133f)
                    , "結算成績，輸方需支付贏方金幣，包含連續答對金幣加成都需支付!!!請多多挑戰，輸贏都能獲得經驗"
                     , OnNext_Nothing));
                m_MaskList.Add(new MaskData(337, -258, 250, 130
                    , MaskData.eTalkSide.RightBottom, new Vector3(69f, -125f)
                    , "點擊這裡離開結算畫面"
                    , OnNext_Click));
				m_MaskList.Add(new MaskData(-326, 72, 300, 300
				    , MaskData.eTalkSide.LeftTop, new Vector3(-35f, -105)
				    , "隨著時間增加，獎學金會慢慢增加，點擊就可以領取喔"
				    , OnNext_Click));
                m_MaskList.Add(new MaskData(0, 0, 350, 350
                    , MaskData.eTalkSide.LeftBottom, new Vector3(235f, 208f)
                    , "點擊升學挑戰，可開始答題比賽"
                    , OnNext_Click));
                m_MaskList.Add(new MaskData(-21, -6, 300, 300
                    , MaskData.eTalkSide.LeftBottom, new Vector3(235f, 208f)
                    , "等級提高，可挑戰更高級別，有足夠報名費可立即搜尋對手進行比賽，GO~"
                    , OnNext_Nothing));
                break;
        }

        // The setter applies the first step, or ends the guide at once if no steps were added.
        m_State = 0;
    }

    private void SetData(MaskData iData)
    {
        m_X = iData.X;
        m_Y = iData.Y;
        m_Width = iData.W;
        m_Height = iData.H;

        Vector3 _Rotation = Vector3.zero,
                _LabelPos = Vector3.zero;
        // Top sides move the label down 15 and bottom sides move it up 15. Right-side and
        // left-side bubbles differ by a 180-degree y flip at the same z angle.
        switch (iData.Side)
        {
            case MaskData.eTalkSide.RightTop:
                _Rotation = new Vector3(0, 180, 270);
                _LabelPos = new Vector3(0, -15, 0);
                break;
            case MaskData.eTalkSide.RightBottom:
                _Rotation = new Vector3(0, 0, 90);
                _LabelPos = new Vector3(0, 15, 0);
                break;
            case MaskData.eTalkSide.LeftTop:
                _Rotation = new Vector3(0, 0, 270);
                _LabelPos = new Vector3(0, -15, 0);
                break;
            case MaskData.eTalkSide.LeftBottom:
                _Rotation = new Vector3(0, 180, 90);
                _LabelPos = new Vector3(0, 15, 0);
                break;
        }

        m_Sprite_Talk.transform.eulerAngles = _Rotation;
        m_Label_Talk.transform.localPosition = _LabelPos;
        m_Trans_Talk.localPosition = iData.TalkPos;
        m_TalkStr = iData.Content;

        // The hole's own collider catches clicks only on OnNext_Nothing steps. On other steps only
        // the four surrounding pieces respond, as far as this code sets colliders.
        m_TextureAy[0].collider.enabled = m_MaskList[m_State].OnNext.Method.Name == "OnNext_Nothing";

        Refresh();
    }

    /// <summary>
    /// This does the same as OnNext_Click. It is kept as a separate method because the name checks
    /// treat the two kinds differently.
    /// </summary>
    private void OnNext_Nothing()
    {
        m_State++;
    }

    /// <summary>
    /// The next step is applied before this overlay is deactivated and FightGuide takes over.
    /// </summary>
    private void OnNext_BattleStart()
    {
        m_State++;
        gameObject.SetActive(false);
		CommonObject<FightGuide>.Object.Callback();
    }

    private void OnNext_Click()
    {
        m_State++;
    }

    /// <summary>
    /// One tutorial step. The hole position and size are in local UI units, and the callback
    /// decides how the step advances.
    /// </summary>
    public class MaskData
    {
        public int X;
        public int Y;
        public int W;
        public int H;
        public eTalkSide Side;
        public Vector3 TalkPos;
        public string Content;
        public onNext OnNext;

        public MaskData(int iX, int iY, int iW, int iH, eTalkSide iSide
            , Vector3 iTalkPos, string iContent, onNext iNext)
        {
            this.X = iX;
            this.Y = iY;
            this.W = iW;
            this.H = iH;
            this.Side = iSide;
            this.TalkPos = iTalkPos;
            this.Content = iContent;
            this.OnNext = iNext;
        }

        public enum eTalkSide
        {
            RightTop,
            RightBottom,
            LeftTop,
            LeftBottom
        }
        public delegate void onNext();
    }

    /// <summary>
    /// Skill is 12 and Max is 13. The numeric value is sent to the server when the guide ends.
    /// </summary>
    public enum eMaskType
    {
        Battle = 11,
        Skill,
        Max
    }
}
