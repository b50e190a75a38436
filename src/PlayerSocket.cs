/*
 * Connects a GameSocket to a configured address, feeds received bytes to a PlayerPacket for
 * framing, and dispatches queued messages from UpdateMessage while connected. Outgoing messages
 * are encoded through GetPacket() and framed by SendToServer. They are then moved into a send
 * stream that UpdateSocket hands to the socket each frame. While disconnected, outgoing bytes are
 * parked in _suspendedStream until SendFailPackets moves them back. ChangeConnectIP must be called
 * before Connect or TryConnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using UnityEngine;
using System.Diagnostics;
public class PlayerSocket
{
    private GameSocket _gameSocket = new GameSocket(ReceiveBufferSize);
    private MemoryStream _receiveStream = new MemoryStream();
    private MemoryStream _sendStream = new MemoryStream();

    public MemoryStream _suspendedStream = new MemoryStream();
    private const int ReceiveBufferSize = 16384;
    private const int SendBufferSize = 8192;
    private readonly float _connectWaitSecond = 5;
    private float _tryConnectTime = 0;
	/// <summary>
	/// Static, so one flag is shared by every instance; each constructor resets it.
	/// </summary>
	private static bool _isSendFail = false;
	public bool IsStopProtocolSending = false;

    private PlayerPacket _packet = null;
    private int _connectPort;
    
    public Action<SocketError> OnConnectError;
    public Action<SocketError> OnSendError;

    private string _connectIP;
    

	/// <summary>
	/// Ids are formed as main kind * 1000 + sub kind, so main 1 sub 1 is 1001 and main 5 sub 3 is
	/// 5003.
	/// </summary>
	private static List<int> _resendProtocolMaskList = new List<int>() { 1001, 5003  };

    public PlayerSocket(int connectPort, float connectWaitSecond)
    {
        this._connectPort = connectPort;
        this._connectWaitSecond = connectWaitSecond;
        _isSendFail = false;
        _gameSocket.OnReceiveCallback = ReceiveCallback;
        _gameSocket.OnConnectError = CallbackConnectError;
        _gameSocket.OnSendResult = CallbackSendError;
        _packet = new PlayerPacket();
    }

    public void CallbackConnectError(SocketError e)
    {
        if (null != OnConnectError)
            OnConnectError(e);
    }

    public void CallbackSendError(SocketError e)
    {
        if (null != OnSendError)
            OnSendError(e);
    }

    public PlayerPacket GetPacket()
    {
        return _packet;
    }

    private void ReceiveCallback(byte[] receiveBuffer, int count)
    {
        _packet.DecodeProtocol(_receiveStream, receiveBuffer, count);
    }

    public void TryConnect()
    {
        Connect();
        _tryConnectTime = Time.time;
    }
    

    /// <summary>
    /// True only after TryConnect has stored a time and more than the wait has passed; with a wait
    /// of 5 and a try at 10 seconds, it turns true after 15.
    /// </summary>
    public bool IsConnectTimeout
    {
        get
        {
            if (_tryConnectTime == 0)
                return false;

            return (Time.time - _tryConnectTime) > _connectWaitSecond;
        }
    }

    /// <summary>
    /// Clears pending receive and send bytes and undispatched messages, but keeps _suspendedStream,
    /// so parked packets survive a reconnect.
    /// </summary>
    public void DoDisconnect()
    {
        _tryConnectTime = 0;
        _gameSocket.Disconnect();
        _receiveStream.SetLength(0);
        _sendStream.SetLength(0);
        _packet.Clear();
    }

    public void HandleAfterLogin()
    {
        SendFailPackets();
    }

    public void SendFailPackets()
    {
        // Appends the parked bytes to whatever is already waiting to be sent.
        _suspendedStream.WriteTo(_sendStream);
        _suspendedStream.SetLength(0);
        _isSendFail = false;
    }


    public void ChangeConnectIP(string connectIP)
    {

        this._connectIP = connectIP;
    }

    /// <summary>
    /// 透過socket連線
    /// </summary>
    public void Connect()
    {
        _gameSocket.Connect(_connectIP, _connectPort);
    }

    public void UpdateSocket()
    {
        _gameSocket.Update(_sendStream);
    }


    public void UpdateMessage()
    {
        // Pausing leaves messages queued; they are dispatched once the flag is cleared.
        if (IsStopProtocolSending)
            return;

        if (IsConnected)
            _packet.HandleAllProtocals();

    }

    public void SendToServer(byte iMainKind, byte iSubKind)
    {
        var connected = _gameSocket.Connected;
        if (!connected)
        {
			// While disconnected, listed protocols are dropped rather than parked: their encoded
			// payload is discarded and only the fail flag is set. Other protocols are logged and
			// still framed, so Send parks them.
			if (_resendProtocolMaskList.Contains(iMainKind * 1000 + iSubKind))
			{
                _packet.ClearEncodeBuffer();

                _isSendFail = true;

				return;
			}

            UnityEngine.Debug.Log(string.Format ("C:{0}-{1}協定因斷線無法送出", iMainKind, iSubKind));
        }

        MemoryStream _encodeStream = _packet.EncodeProtocol(iMainKind, iSubKind);
        Send(_encodeStream);
        // Resets the shared payload stream so the next message starts empty.
        _packet.ClearEncodeBuffer();
    }

    public void Send(MemoryStream stream)
    {
        // Moves the framed bytes into _sendStream and consumes them from stream. If disconnected,
        // everything pending in _sendStream, including earlier unsent bytes, goes to
        // _suspendedStream.
        _packet.ExtractBuffer(stream, _sendStream);

        var connected = _gameSocket.Connected;
        if (!connected)
        {
            _sendStream.WriteTo(_suspendedStream);
            _sendStream.SetLength(0);

            _isSendFail = true;
        }


    }


    public bool IsConnected
    {
        get
        {
            return _gameSocket.Connected;
        }
    }

	public bool IsSendFail
	{

		get { return _isSendFail; }
		set { _isSendFail = value; }
	}

}
