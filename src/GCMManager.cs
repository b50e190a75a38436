/*
 * Registers the device for Google Cloud Messaging and passes the registration id to
 * PlayerControl.CurrentControl.Send_DeviceToken. Start sets up the callbacks. GetRegistrationID
 * then either reports an existing id at once or starts registration, and the registered callback
 * reports the id. Instance holds the component that ran Awake last.
 */
using UnityEngine;


public class GCMManager : MonoBehaviour {
    public static GCMManager Instance;

    string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };
    string RegisterID = string.Empty;

    void Awake() {
        Instance = this;
    }

    void Start(){
        //開始初始化
        GCM.Initialize();

        //錯誤時呼叫函式
        GCM.SetErrorCallback( ( (errorId) => {

        }));

        //連線資料想收資料時呼叫函式
        GCM.SetMessageCallback( (table) => {
            
        });

        //註冊成功時呼叫函式
        GCM.SetRegisteredCallback( (registrationId) => {
            RegisterID = registrationId;
            PlayerControl.CurrentControl.Send_DeviceToken(RegisterID);
        });

        //取消註冊時呼叫函式
        GCM.SetUnregisteredCallback( (registrationId) => {

        });

        //訊息被刪除時呼叫函式
        GCM.SetDeleteMessagesCallback( (total) => {

        });
    }

    /// <summary>
    /// Call this after Start, because the callback that reports a new id is only set there.
    /// </summary>
    public void GetRegistrationID() {
        if (GCM.IsRegistered()) { //判斷如果以註冊
            RegisterID = GCM.GetRegistrationId();
            PlayerControl.CurrentControl.Send_DeviceToken(RegisterID);
        } else {
            GCM.Register(SENDER_IDS);   //沒有註冊的話開始註冊
        }
    }
}
