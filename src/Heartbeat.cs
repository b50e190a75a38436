/*
 * Tracks reachability, connection state and round-trip latency for the current player. Update adds
 * Time.deltaTime on each call and, while the client is Entered, runs a cycle: it sends
 * Send_Login_8 as a ping, counts PingWaitTime until CallbackPingCompleted sets _isPineDone, copies
 * the result to PingTime, waits HeartbeatInterval, and starts again. Setting ConnectIP or calling
 * CheckResetPing restarts the cycle, and IsGoodSignal reads its results.
 */
using UnityEngine;

/// <summary>
/// 心跳封包
/// </summary>
public sealed class Heartbeat {
    /// <summary>心跳間隔</summary>
    private const float HeartbeatInterval = 10;

    /// <summary>Ping 的間隔多少時就算：好</summary>
    private const float GoodSignalInterval = 2;

    /// <summary>開始偵測網路的延遲狀態</summary>
    private bool _isStartPing;

    /// <summary>網路延遲時間的計算已完成</summary>
    private bool _isPingCompleted;

    /// <summary>每個10生理時鐘之後，封包的回傳時間繼續等待</summary>
    private float _waitOneTime;

    /// <summary>一組封包的網路遲延</summary>
    public float PingTime { get; private set; }

    /// <summary>如果網路只有心跳會慢，只顯示心跳封包的時間</summary>
    public float PingWaitTime { get; private set; }

    /// <summary>封包來源的暫存</summary>
    private bool _isPineDone;

    /// <summary>是否連得到網路</summary>
    public bool IsReachability { get; private set; }

    /// <summary>網路的連線狀態，只要斷網則是傳回 False</summary>
    public bool IsConnected { get; private set; }

    /// <summary>代表 Client 的 Socket 端提出一個 Shutdown Client 通知 Server 關閉</summary>
    public bool IsSocketShutdown { get; set; }

    /// <summary>代表要連至 Server 的 IP</summary>
    public string ConnectIP {
        // The assigned value is ignored; the setter only clears the flags so the next Update sends
        // a fresh ping.
        set {
            _isPingCompleted = false;
            _isStartPing = false;
            IsSocketShutdown = false;
        }
    }

    /// <summary>回報 Ping 的封包已經送達封包處理器</summary>
    public void CallbackPingCompleted() {
        _isPineDone = true;
    }

    /// <summary>檢查目前的 Ping 封包，再等待是否過久會重置 Ping 的心跳封包</summary>
    public void CheckResetPing() {
        // Example: a PingWaitTime of 10.3 becomes PingTime, and the next Update sends a new ping.
        if (PingWaitTime >= HeartbeatInterval) {
            PingTime = PingWaitTime;
            PingWaitTime = 0;
            _isStartPing = false;
        }
    }

    /// <summary>偵測網路延遲時間的更新頻率</summary>
    public void Update() {
        //iPhone5/iOS 7.0.6的手機，在勾選開啟飛行模式下，不論IsConnected的值是true或false，InternetReachability都等於0，故加入判斷
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            IsSocketShutdown = false;
            IsReachability = false;
            IsConnected = false;
            PingTime = 0;
            PingWaitTime = 0;
        }
        else {
            IsReachability = true;
            // A missing control or network object counts as disconnected.
            if (PlayerControl.CurrentControl == null || PlayerControl.CurrentControl.Network == null) {
                IsConnected = false;
            }
            else {
                IsConnected = PlayerControl.CurrentControl.Network.IsConnected;
            }

            if (IsConnected == false) {
                IsSocketShutdown = false;
                PingTime = 0;
                PingWaitTime = 0;
                _isStartPing = false;
            }
            else if (ClientTask.Instance.State == ClientState.Entered) {
                if (_isStartPing == false) {
                    _isStartPing = true;
                    _isPineDone = false;
                    _isPingCompleted = false;
                    PingWaitTime = 0;
                    PlayerControl.CurrentControl.Send_Login_8();
                }
                else {
                    if (_isPineDone == false) {
                        PingWaitTime += Time.deltaTime;
                    }
                    else {
                        // Example: three frames of 0.1 s waiting, then a reply, give 0.3 + 0.1 =
                        // 0.4 s, because the completing frame is counted too.
                        if (_isPingCompleted == false) {
                            _isPingCompleted = true;
                            PingWaitTime += Time.deltaTime;
                            PingTime = PingWaitTime;
                            _waitOneTime = 0;
                        }
                        else {
                            _waitOneTime += Time.deltaTime;
                            // After ten idle seconds the next Update sends a new ping.
                            if (_waitOneTime >= HeartbeatInterval) {
                                _waitOneTime = 0;
                                _isStartPing = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>網路是否為良好，也就是平常的延遲</summary>
    public bool IsGoodSignal {
        // Example: PingTime 1.5 with PingWaitTime 0 is good, but either value reaching 2 makes the
        // signal not good.
        get { return IsConnected && !(PingTime >= GoodSignalInterval || PingWaitTime >= GoodSignalInterval); }
    }

    /// <summary>暫時關閉，繪製網路使用承狀態的功能</summary>
    public void OnGUI() {
    }
}
