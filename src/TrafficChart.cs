/// <summary>
/// OpenUI fetches TrafficChartUI from UIStation and shows it. CloseUI and UpdateUI do nothing until
/// OpenUI has run, and UpdateUI also needs the UI's callback to be set.
/// </summary>
public class TrafficChart
{
    public TrafficChartUI _UI = null;

    public TrafficChartUI UI { get { return _UI; } }

    public void OpenUI()
    {
        _UI = UIStation.Class<TrafficChartUI>();

        _UI.Show();
    }

    public void CloseUI()
    {
        if (_UI)
        {
            _UI.Hide();
        }
    }

    public void UpdateUI()
    {
        if (_UI && _UI.UpdateUI != null)
        {
            _UI.UpdateUI();
        }
    }
}
