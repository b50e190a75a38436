/*
 * Each Update call shows at most one of G01, G02 and G03, based on the current player's heartbeat.
 * It shows none when ConnectLightDisabled is non-zero, G01 when disconnected, G02 when the signal
 * is weak and G03 otherwise. The call does nothing while the control or its heartbeat is null.
 */
using UnityEngine;

public class ConnectStateViewPage : ViewPageBase {
	private GameObject[] _GoLabels = new GameObject[3];

	public ConnectStateViewPage(GameObject view) : base(view) {
		_GoLabels[0] = transform.Find("G01").gameObject;
		_GoLabels[1] = transform.Find("G02").gameObject;
		_GoLabels[2] = transform.Find("G03").gameObject;
	}

	public void Update() {
		if (PlayerControl.CurrentControl == null || PlayerControl.CurrentControl.HeartbeatState == null) return;

		Heartbeat hb = PlayerControl.CurrentControl.HeartbeatState;
		if (AppSettings.ConnectLightDisabled != 0) {
			_GoLabels[0].SetActive(false);
			_GoLabels[1].SetActive(false);
			_GoLabels[2].SetActive(false);
		}
		else if (hb.IsConnected == false) { // 中斷連線
			_GoLabels[0].SetActive(true);
			_GoLabels[1].SetActive(false);
			_GoLabels[2].SetActive(false);
			// This runs on every Update call while the heartbeat reports a disconnect, so Login is
			// asked to reconnect again on each call.
			Login.Instance.ReconnectWithPeriod();
		} else if (hb.IsGoodSignal == false) { // 信號不穩
			_GoLabels[0].SetActive(false);
			_GoLabels[1].SetActive(true);
			_GoLabels[2].SetActive(false);
		} else {
			_GoLabels[0].SetActive(false);
			_GoLabels[1].SetActive(false);
			_GoLabels[2].SetActive(true);
		}
	}
}
