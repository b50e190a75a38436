/*
 * Attaches UI_025 to the ranking prefab and finds it on Create; UpdateNowRank has it reset its
 * rank data.
 */
using UnityEngine;

public class RankingUI : UIController, IUIPrefab
{
  public UI_025 mUIScript;
  protected GameObject Main;

  void IUIPrefab.Attach(GameObject[] go)
  {
    this.Main = go[1];
    this.Main.AddComponent<UI_025>();
  }

  protected override void Create()
  {
    this.mUIScript = this.FindChild("RankingUI(Clone)/Main").GetComponent<UI_025>();
  }

  public void UpdateNowRank()
  {
    this.mUIScript.ResetRankData();
  }
}
