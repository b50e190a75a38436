/*
 * Keeps a lazily created single manager that holds named effect prefabs and hands out configured
 * copies. The first access to Instance creates the GameObject and calls Init, which loads the two
 * shaders used later. GetEffectObj clones the named prefab and gives each direct child a new
 * material. Player effects get the non-clipping shader, and other effects get the clipping shader
 * with a panel rectangle chosen by UI position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 粒子特效管理器，用來新增、刪除、取得粒子特效
/// </summary>
public class ParticleManager : MonoBehaviour
{
#region field
    private static ParticleManager _instance;    // 靜態實體，只能存在一份
    public List<RecordEffect> m_EffectList = new List<RecordEffect>(); // 特效列表

    private Shader m_ClipShader;
    private Shader m_NonClipShader;
#endregion field

#region property
    public static ParticleManager Instance
    {
        get
        {
            // Creating the manager here and calling Init immediately means the shaders are loaded
            // before any GetEffectObj call made through Instance.
            if (_instance == null)
            {
                //只會呼叫一次
                GameObject obj = new GameObject("ParticleManager");
                _instance = obj.AddComponent<ParticleManager>();
                obj.transform.parent = App.goObjects.transform;
                _instance.Init();
            }

            return _instance;
        }
    }
#endregion property

#region method

	// Use this for initialization
	void Start ()
    {
	
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Shader.Find returns null when the shader is not found, and that null would then be
        // assigned to materials in GetEffectObj.
        m_ClipShader = Shader.Find("Custom/UIClipUnlit");
        m_NonClipShader = Shader.Find("Custom/ShowUIParticle");
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 取得特效物件
    /// </summary>
    /// <param name="iEffectName">特效名稱</param>
    /// <param name="iIsPlayer">要呈現的對象</param>
    /// <param name="iParticlePos">UI上的位置</param>
    public GameObject GetEffectObj(string iEffectName, bool iIsPlayer, eParticlePos iParticlePos)
    {
        // 複製出一個新的物件
        GameObject newObj =
            GameObject.Instantiate(m_EffectList.Find((Item) => Item.mEffectName == iEffectName).mEffectObj) as GameObject;

        // 原特效內有一群粒子特效物件參與組成，所以需要全部透過for進行shader的設定

        foreach (Transform tran in newObj.transform)
        {

            // 將renderer取出
            Renderer render_ = tran.GetComponent<Renderer>();

            // 產生新材質
            Material newMat = new Material(render_.material);

            // 玩家使用不裁切的shader
            if (iIsPlayer) // 判斷是否為玩家
            {
                newMat.shader = m_NonClipShader;
            }
            else
            {
                newMat.shader = m_ClipShader;

                // Positions other than TitleName and Ranking get the clipping shader without any
                // _PanelRect value set here.
                switch (iParticlePos)
                {
                    case eParticlePos.TitleName:

                        newMat.SetVector("_PanelRect", new Vector4(0.0f, 0.28f, 1.0f, 0.5f));

                        break;

                    case eParticlePos.Ranking:

                        newMat.SetVector("_PanelRect", new Vector4(0.0f, 0.2f, 1.0f, 0.43f));

                        break;
                }
            }

            render_.material = newMat;
        }

        return newObj;
    }

#endregion method
}
