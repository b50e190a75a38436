/*
 * Plain data for one live question: number, type, an ID, text and four answer strings.
 */
using UnityEngine;

public class LiveQuestion
{
    public byte m_QuestionNum;
    public byte m_QuestionType;
    public ushort m_CompanyID;
    public string m_Question;
    public string m_AnswerA;
    public string m_AnswerB;
    public string m_AnswerC;
    public string m_AnswerD;
}
