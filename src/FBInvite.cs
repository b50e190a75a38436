/*
 * Keeps a lazily created singleton list of invited Facebook friend IDs, saved one per line under
 * persistentDataPath/Dat/InvitedFBFriends and reloaded when the instance is built. Adding an ID
 * rewrites the whole file. Handlers registered through RequestInvitedFriends receive the list on
 * request and after each load.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class FBInvite
{
	private const string _dataName = "InvitedFBFriends";

	private FBInvite() {
		LoadFromFile();
	}

	private static FBInvite _instance = null;
	public static FBInvite Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new FBInvite();
			}
			return _instance;
		}
	}

	private List<string> _invitedFriendList = new List<string>();

	/// <summary>
	/// This is set from outside and is not tied to the list's count.
	/// </summary>
	private byte _numInvitedFriends = 0;
	public byte NumInvitedFriends
	{
		get
		{
			return _numInvitedFriends;
		}

		set
		{
			_numInvitedFriends = value;
		}
	}

	private Action<List<string>> _invitedFriendListReturnHandlers;
	public void RequestInvitedFriends(Action<List<string>> handler)
	{
		// Removing before adding keeps a handler from being registered twice. Every registered
		// handler, not only the new one, is then called.
		_invitedFriendListReturnHandlers -= handler;
		_invitedFriendListReturnHandlers += handler;
		if (_invitedFriendListReturnHandlers != null) {
			_invitedFriendListReturnHandlers(_invitedFriendList);
		}
	}

	public void AddInvitedFriend(string fbID)
	{
		// A duplicate ID is not added, but the file is still rewritten.
		if (!_invitedFriendList.Contains(fbID)) {
			_invitedFriendList.Add(fbID);
		}
		SaveToFile();
	}

	public bool IsDebugVersion = false;

	string FilePath
	{
		get
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "Dat/");
		}
	}

	string FullFilePath
	{
		get
		{
			return FilePath + _dataName;
		}
	}

	public void SaveToFile()
	{
		CFile.CreateDirectory(FilePath);
		FileInfo fi = new FileInfo(FullFilePath);
		if (fi.Exists) {
			fi.Delete();
		}
		using (StreamWriter sw = fi.CreateText()) {
			foreach (string i in _invitedFriendList) {
				sw.WriteLine(i);
			}
		}
	}

	public void LoadFromFile()
	{
		this._invitedFriendList.Clear();
		FileInfo fi = new FileInfo(FullFilePath);
		if (!fi.Exists) {
			return;
		}
		using (StreamReader sr = fi.OpenText()) {
			while (!sr.EndOfStream) {
				_invitedFriendList.Add(sr.ReadLine());
			}
		}
		if (_invitedFriendListReturnHandlers != null) {
			_invitedFriendListReturnHandlers(_invitedFriendList);
		}
	}

	/// <summary>
	/// Deletes only the file; the in-memory list keeps its entries until LoadFromFile runs.
	/// </summary>
	public void RemoveRecord()
	{
		FileInfo fi = new FileInfo(FullFilePath);
		if (fi.Exists) {
			fi.Delete();
		}
	}


}
