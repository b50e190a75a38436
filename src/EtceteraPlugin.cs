/*
 * Schedules the game's Android local notifications from table data each time the app is paused,
 * and remembers them so they can be cancelled. OnApplicationPause runs PushNotification once the
 * game tables have loaded. PushNotification first cancels everything listed in the
 * "PUSH_NOTIFICATION" PlayerPrefs key. It then works out future fire times with CalcTime (weekday)
 * and CalcDate (day, month, year and end limits), and schedules each time through
 * ScheduleLocalNotification. The saved key holds one "requestCode:ticks" line per scheduled time,
 * so the next cancel pass can find them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class EtceteraPlugin : MonoBehaviour
{
    public static EtceteraPlugin Instance;
    private bool tokenSent;
    public string deviceToken = string.Empty;

    private void Awake()
    {
        // Each newly awakened component replaces the static Instance, and the plugin's event
        // listener is attached to the same GameObject.
        Instance = this;
        gameObject.AddComponent<Prime31.EtceteraAndroidEventListener>();
    }

    private void Start()
    {
        Prime31.EtceteraAndroid.initTTS();
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    #region Local Notification

    public int ScheduleLocalNotification(int secondsFromNow, string title, string message, int requestCode)
    {
        // The two empty strings fill the plugin's extra notification arguments, and the plugin's
        // int result is passed back unchanged.
        return Prime31.EtceteraAndroid.scheduleNotification(secondsFromNow, title, message, string.Empty, string.Empty, requestCode);
    }

    public void CancelAllLocalNotifications()
    {
        // The stored records must be read before the key is emptied, or there would be nothing
        // left to cancel.
        DeleteAllLocalNotifications();
        PlayerPrefs.SetString("PUSH_NOTIFICATION", string.Empty);
    }

    private void DeleteAllLocalNotifications()
    {
        // The stored value has lines of the form "requestCode:ticks" joined by '\n', for example
        // "0:638000000000000000\n1:638000600000000000".
        string pushData = PlayerPrefs.GetString("PUSH_NOTIFICATION", string.Empty);
        string[] datas = pushData.Split('\n');
        List<PushRecord> records = new List<PushRecord>();

        // A malformed line throws into the catch block, which ends parsing there, so only the
        // records read before that line are cancelled.
        try
        {
            foreach (string data in datas)
            {
                if (string.IsNullOrEmpty(data))
                {
                    continue;
                }

                string[] rec = data.Split(':');
                PushRecord record = new PushRecord();
                record.PushID = Convert.ToInt32(rec[0]);
                record.Tick = Convert.ToInt64(rec[1]);
                records.Add(record);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("讀取推播紀錄發生錯誤：" + e.Message);
        }

        foreach (PushRecord rrr in records)
        {
            Prime31.EtceteraAndroid.cancelNotification(rrr.PushID);
        }
    }

    private void PushNotification()
    {
        // Every previously scheduled notification is cancelled and the key is cleared before
        // anything is scheduled again, so a pause never leaves duplicates.
        CancelAllLocalNotifications();

        List<R_Push> pushList = TableData.GetList<R_Push>();
        if (pushList == null || pushList.Count <= 0)
        {
            return;
        }

        string pastNotificationArg = PlayerPrefs.GetString("PUSH_NOTIFICATION", string.Empty);
        initRecords.Clear();
        newRecords.Clear();

        PushRecord record;
        List<long> pastData;
        int pushID;
        long scheduleTick;
        long nowTick;
        DateTime scheduleTime;
        DateTime nowTime = DateTime.Now;
        List<DateTime> scheduleTimeList = new List<DateTime>();
        R_Push data;
        int aheadSeconds;
        R_Time timeData;
        bool isModify = false;
        for (int pp = 0; pp < pushList.Count; pp++)
        {
            data = pushList[pp];
            if (!TableData.GetData<R_Time>(data.TimeID, out timeData))
            {
                continue;
            }

            pushID = data.ID;
            scheduleTimeList.Clear();
            // This is today's date at the row's hour and minute, and it is the starting point for
            // every weekday calculation below.
            scheduleTime = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day, timeData.sHour, timeData.sMinute, 0);

            // Week 8 expands to three times: Monday, Wednesday and Friday, using the 1..7
            // numbering in CalcTime.
            if (timeData.Week == 8)
            {
                scheduleTimeList.Add(CalcTime(nowTime, scheduleTime, 1));
                scheduleTimeList.Add(CalcTime(nowTime, scheduleTime, 3));
                scheduleTimeList.Add(CalcTime(nowTime, scheduleTime, 5));
            }
            else
            {
                scheduleTimeList.Add(CalcTime(nowTime, scheduleTime, timeData.Week));
            }

            for (int cc = 0; cc < scheduleTimeList.Count; cc++)
            {
                // CalcDate returns DateTime.MinValue for a time outside the row's date limits,
                // which is always <= now, so it is removed here; cc-- keeps the next element from
                // being skipped.
                scheduleTime = CalcDate(scheduleTimeList[cc], timeData);
                if(scheduleTime <= nowTime)
                {
                    scheduleTimeList.RemoveAt(cc);
                    cc--;
                }
                else
                {
                    scheduleTimeList[cc] = scheduleTime;
                }
            }

            if (!initRecords.TryGetValue(pushID, out pastData))
            {
                pastData = new List<long>();
            }

            // The notification fires aheadMinute before the scheduled time: at 19:00 for a 20:00
            // time with aheadMinute 10, the delay is 3600 - 600 = 3000 seconds.
            aheadSeconds = data.aheadMinute * 60;

            for (int ii = 0; ii < scheduleTimeList.Count; ii++)
            {
                //判斷有異動的推播，所以要記錄
                scheduleTime = scheduleTimeList[ii];
                scheduleTick = scheduleTime.Ticks;
                nowTick = (scheduleTick - nowTime.Ticks) / TimeSpan.TicksPerSecond;
                nowTick -= aheadSeconds;
                // Times already inside the lead window are skipped and get no record.
                if (nowTick <= 0)
                {
                    continue;
                }

                // The delay is cast to int for the plugin, so values that do not fit are logged
                // and dropped.
                if (nowTick >= int.MaxValue)
                {
                    Debug.LogError(string.Format("推送秒數超過範圍　推播編號={0}", pushID));
                    continue;
                }

                // Request codes count up across all rows in one pass (0, 1, 2, ...), so each is
                // unique within the saved list.
                int requestCode = newRecords.Count;
                // A tick already present in pastData is not scheduled again, but it is still
                // recorded below so the saved list stays complete.
                if (!pastData.Contains(scheduleTick))
                {
                    isModify = true;
                    // Each scheduled time gets its own request code, stored with its record so
                    // it can be cancelled later.
                    ScheduleLocalNotification((int)nowTick, "奇幻島", data.Message, requestCode);
                }

                record = new PushRecord();
                record.PushID = requestCode;
                record.Tick = scheduleTick;
                newRecords.Add(record);
            }
        }

        // The key is rewritten only when at least one notification was scheduled in this pass;
        // otherwise it stays empty from the earlier cancel.
        if(isModify)
        {
            StringBuilder arg = new StringBuilder();
            if (newRecords.Count > 0)
            {
                arg.Append(string.Format("{0}:{1}", newRecords[0].PushID, newRecords[0].Tick));
            }

            for (int i = 1; i < newRecords.Count; i++)
            {
                arg.Append(string.Format("\n{0}:{1}", newRecords[i].PushID, newRecords[i].Tick));
            }
            
            PlayerPrefs.SetString("PUSH_NOTIFICATION", arg.ToString());
        }
    }

    /// <summary>
    /// 計算推送時間
    /// </summary>
    /// <param name="currentTime">當前時間</param>
    /// <param name="scheduleTime">推播時間</param>
    /// <param name="scheduleWeek">推播星期</param>
    private DateTime CalcTime(DateTime currentTime, DateTime scheduleTime, int scheduleWeek)
    {
        // DayOfWeek gives Sunday as 0, which is remapped to 7 so that Monday..Sunday become 1..7.
        int nowWeek = (int)scheduleTime.DayOfWeek;
        if (nowWeek == 0)
        {
            nowWeek = 7;
        }

        // 99 means every day: use today if the time is still ahead, otherwise tomorrow.
        if (scheduleWeek == 99)
        {
            if (currentTime >= scheduleTime)
            {
                scheduleTime = scheduleTime.AddDays(1);
            }
        }
        else if (nowWeek < scheduleWeek)
        {
            scheduleTime = scheduleTime.AddDays(scheduleWeek - nowWeek);
        }
        else if (nowWeek > scheduleWeek)
        {
            // This wraps to next week. For example, from Wednesday (3) to Monday (1) it adds 7 + 1
            // - 3 = 5 days.
            scheduleTime = scheduleTime.AddDays(7 + scheduleWeek - nowWeek);
        }
        else if (scheduleTime <= currentTime)
        {
            // On the same weekday, a time already passed moves one week ahead.
            scheduleTime = scheduleTime.AddDays(7);
        }

        return scheduleTime;
    }

    /// <summary>
    /// 計算起始日期
    /// </summary>
    /// <param name="scheduleTime">推播時間</param>
    /// <param name="timeData">時間資料</param>
    private DateTime CalcDate(DateTime scheduleTime, R_Time timeData)
    {
        // A zero field means no limit. A set day moves the time to that day of the month, or to
        // that day of the next month if it has already passed. For example, day 20 with sDay 5
        // gives AddDays(-15) and then AddMonths(1).
        if(timeData.sDay != 0)
        {
            if(scheduleTime.Day < timeData.sDay)
            {
                scheduleTime = scheduleTime.AddDays(timeData.sDay - scheduleTime.Day);
            }
            else if(scheduleTime.Day > timeData.sDay)
            {
                scheduleTime = scheduleTime.AddDays(timeData.sDay - scheduleTime.Day);
                scheduleTime = scheduleTime.AddMonths(1);
            }
        }

        // The month limit works the same way, rolling into the next year when the month has
        // passed.
        if (timeData.sMonth != 0)
        {
            if (scheduleTime.Month < timeData.sMonth)
            {
                scheduleTime = scheduleTime.AddMonths(timeData.sMonth - scheduleTime.Month);
            }
            else if (scheduleTime.Month > timeData.sMonth)
            {
                scheduleTime = scheduleTime.AddMonths(timeData.sMonth - scheduleTime.Month);
                scheduleTime = scheduleTime.AddYears(1);
            }
        }

        if(timeData.sYear != 0)
        {
            if (scheduleTime.Year < timeData.sYear)
            {
                scheduleTime = scheduleTime.AddYears(timeData.sYear - scheduleTime.Year);
            }
            else if (scheduleTime.Year > timeData.sYear)
            {
                // The start year is already past, so DateTime.MinValue marks the time for removal
                // by the caller.
                scheduleTime = DateTime.MinValue;
            }
        }

        if (timeData.eYear != 0)
        {
            try
            {
                // If the end fields do not form a valid date, the constructor throws and the catch
                // block also discards the time.
                DateTime end = new DateTime(timeData.eYear, timeData.eMonth, timeData.eDay, timeData.eHour, timeData.eMinute, 0);
                if (scheduleTime >= end)
                {
                    scheduleTime = DateTime.MinValue;
                }
            }
            catch
            {
                scheduleTime = DateTime.MinValue;
            }
        }


        return scheduleTime;
    }

    private void OnApplicationPause(bool pause)
    {
        // PushNotification reads table data, so it runs only after the table loader reports that
        // loading is finished.
        if (pause && GameTableLoader.Instance.IsFinished)
        {
            PushNotification();
        }
    }

    /// <summary>
    /// Both fields are cleared at the start of each PushNotification pass. newRecords collects the
    /// records that are saved at the end of that pass.
    /// </summary>
    Dictionary<int, List<long>> initRecords = new Dictionary<int, List<long>>();
    List<PushRecord> newRecords = new List<PushRecord>();
    /// <summary>
    /// PushID holds the plugin request code (not the table row ID), and Tick holds the scheduled
    /// DateTime's ticks.
    /// </summary>
    public class PushRecord
    {
        public int PushID;
        public long Tick;
    }

    #endregion
}
