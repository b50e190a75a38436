/*
 * Hosts the versus simulation screen and a three-state connection light. Attach adds UI_014 to
 * go[1], keeps go[2] as an effect, and adds the connection01 to connection03 components to go[3]
 * to go[5]. Create publishes the instance through the static ObjectInstance. Each frame, Update
 * shows at most one light for the current heartbeat state.
 */
using UnityEngine;
/// <summary>
/// 與朋友們對戰,過程模擬
/// </summary>
public class SimulateUI : UIController , IUIPrefab
{
    public static SimulateUI ObjectInstance;
    protected GameObject GSimulate;
    protected GameObject Effect01;
    protected GameObject conection01;
    protected GameObject conection02;
    protected GameObject conection03;

    void IUIPrefab.Attach(GameObject[] go)
    {
        GSimulate = go[1]; // The first objec is control
        GSimulate.AddComponent<UI_014>();

        Effect01 = go[2];

        conection01 = go[3];
        conection01.AddComponent<connection01>();
        conection02 = go[4]; 
        conection02.AddComponent<connection02>();
        conection03 = go[5];
        conection03.AddComponent<connection03>();
    }

    protected override void Create()
    {
        ObjectInstance = this;
    }
    void Update()
    {
        if (PlayerControl.CurrentControl == null
            || PlayerControl.CurrentControl.HeartbeatState == null)
        {
            // Until a player control and a heartbeat state exist, the lights keep whatever state
            // they last had.
            return;
        }
        Heartbeat state = PlayerControl.CurrentControl.HeartbeatState;
        // A nonzero ConnectLightDisabled hides all three lights. Otherwise a lost connection shows
        // the first light, a connection with a weak signal shows the second, and a good signal
        // shows the third.
        if(AppSettings.ConnectLightDisabled != 0)
        {
            if (conection01) conection01.SetActive(false);
            if (conection02) conection02.SetActive(false);
            if (conection03) conection03.SetActive(false);
        }
		else if (!state.IsConnected)
        {
            if (conection01) conection01.SetActive(true);
            if (conection02) conection02.SetActive(false);
            if (conection03) conection03.SetActive(false);
        }
        else if (!state.IsGoodSignal)
        {
            if (conection01) conection01.SetActive(false);
            if (conection02) conection02.SetActive(true);
            if (conection03) conection03.SetActive(false);
        }
        else
        {
            if (conection01) conection01.SetActive(false);
            if (conection02) conection02.SetActive(false);
            if (conection03) conection03.SetActive(true);
        }
    }
}
