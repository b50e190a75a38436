// Stand-in for the Unity GCM (Google Cloud Messaging) push plug-in: the device never registers, so no callback is ever called.
using System;
using System.Collections.Generic;

public static class GCM
{
	public static void Initialize()
	{
	}

	public static void SetErrorCallback(Action<string> callback)
	{
	}

	public static void SetMessageCallback(Action<Dictionary<string, object>> callback)
	{
	}

	public static void SetRegisteredCallback(Action<string> callback)
	{
	}

	public static void SetUnregisteredCallback(Action<string> callback)
	{
	}

	public static void SetDeleteMessagesCallback(Action<int> callback)
	{
	}

	public static bool IsRegistered()
	{
		return false;
	}

	public static string GetRegistrationId()
	{
		return string.Empty;
	}

	public static void Register(string[] senderIds)
	{
	}
}
