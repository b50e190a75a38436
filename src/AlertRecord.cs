/*
 * Holds one logged alert: its message, stack text, time and LogType.
 */
using System;
using UnityEngine;

public struct AlertRecord
{
	// Fields
	public string Message;
	public string Stack;
    public float Time;
    public LogType Type;

}
