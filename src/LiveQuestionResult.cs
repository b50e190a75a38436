/*
 * Answer outcome data; LiveGameUI treats m_Result 0 as a win.
 */
using UnityEngine;

public class LiveQuestionResult
{
    public byte m_Result;
    public byte m_RightAnswer;
    public byte m_ContinueTimes;
}
