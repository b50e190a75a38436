using System;

/// <summary>
/// Progress of the table loading shown by QueenLoadingUI.
/// </summary>
public class QueenLoading
{
    public float Progress { get; set; }

    public event Action OnUpdate;

    /// <summary> Tells the view that Progress changed. </summary>
    public void DoUpdate()
    {
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    public void SetViewActive(bool active)
    {
        if (active)
        {
            UIStation.Class<QueenLoadingUI>().Show();
        }
        else
        {
            UIStation.Class<QueenLoadingUI>().Hide();
        }
    }
}
