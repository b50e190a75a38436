/*
 * Wraps one TCP client socket for a Unity game loop: it connects asynchronously, then exchanges
 * data only when the caller polls Update. Connect builds a fresh socket and one
 * SocketAsyncEventArgs per operation, with the receive and send args bound to the shared buffers.
 * Each Update first flushes whatever the caller wrote into its MemoryStream, then posts a receive.
 * Two flags keep at most one send and one receive in flight. Completions report through the public
 * Action fields, either on a socket worker thread or inline when an operation finished
 * synchronously.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;

public class GameSocket
{
    #region Properties

    /// <summary>
    /// is socket connetion already
    /// </summary>
    public bool Connected { get { return _socket.Connected; } }

    /// <summary>
    /// OnConnectCallback
    /// </summary>
    public Action<SocketAsyncEventArgs> OnConnectCallback;

    /// <summary>
    /// OnDisconnectCallback
    /// </summary>
    public Action<SocketAsyncEventArgs> OnDisconnectCallback;

    /// <summary>
    /// OnReceiveCallback
    /// </summary>
    public Action<byte[], int> OnReceiveCallback;

    /// <summary>
    /// OnSendCallback
    /// </summary>
    public Action<SocketAsyncEventArgs> OnSendCallback;

    /// <summary>
    /// call back , connection result 
    /// </summary>
    public Action<SocketError> OnConnectError;

    /// <summary>
    /// call back , send result 
    /// </summary>
    public Action<SocketError> OnSendResult;

    #endregion Properties

    #region private

    private Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

    private IPEndPoint _connectEndPoint;

    private System.Threading.ManualResetEvent _socketAsyncDone;
    private SocketAsyncEventArgs _socketConnectAsyncEventArgs;
    private SocketAsyncEventArgs _socketReceiveAsyncEventArgs;
    private SocketAsyncEventArgs _socketSendAsyncEventArgs;

    // Buffer for receiving data.  
    private byte[] _receiveBuffer;

    // Buffer for sending data.  
    private byte[] _sendBuffer;

    private bool _isConnecting;

    /// <summary>
    /// Each flag is set before its operation is posted and cleared in its callback, so Update and
    /// the callbacks may read it from different threads.
    /// </summary>
    private bool _isSocketReceiveAsync;
    private bool _isSocketSendAsync;

    #endregion private

    public GameSocket(int bufferSize)
    {
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        _receiveBuffer = new byte[bufferSize];
        _sendBuffer    = new byte[bufferSize];
    }

    /// <summary>
    /// The finalizer shuts down a live connection and then closes the socket whether or not it was
    /// connected.
    /// </summary>
    ~GameSocket()
    {
        Disconnect();
        _socket.Close();
    }

    private bool PrefetchSocketPolicy()
    {
        return true;
    }

    public void Connect(string connectIP, int connectPort)
    {
        // An empty host or a negative port makes Connect return silently, while IPAddress.Parse
        // throws FormatException on unparseable text, which is not caught here.
        if (connectIP == string.Empty || connectPort < 0)
        {
            return;
        }

        IPAddress ip  = IPAddress.Parse(connectIP);
        _connectEndPoint = new IPEndPoint(ip, connectPort);

        // A live previous connection is shut down and closed before the socket is replaced, so
        // reconnecting does not leave it open.
        if (_socket.Connected)
        {
            _socket.Shutdown(SocketShutdown.Both);
            _socket.Close();
        }

        _isConnecting = true;

        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        if (!PrefetchSocketPolicy())
        {
            Debug.LogError("PrefetchSocketPolicy False");
        }

        // Create the connect SocketAsyncEventArgs object
        _socketConnectAsyncEventArgs                   = new SocketAsyncEventArgs();
        _socketConnectAsyncEventArgs.RemoteEndPoint    = _connectEndPoint;
        // The connect args are rebuilt on every call because ConnectCallback disposes them after
        // the attempt.
        _socketConnectAsyncEventArgs.Completed        += ConnectCallback;

        // Create the receiver SocketAsyncEventArgs object  
        _socketReceiveAsyncEventArgs                   = new SocketAsyncEventArgs();  
        _socketReceiveAsyncEventArgs.RemoteEndPoint    = _connectEndPoint;  
        _socketReceiveAsyncEventArgs.SetBuffer(_receiveBuffer, 0, _receiveBuffer.Length);
        _socketReceiveAsyncEventArgs.Completed        += ReceiveCallback;

        // Create the sender SocketAsyncEventArgs object  
        _socketSendAsyncEventArgs                   = new SocketAsyncEventArgs();
        _socketSendAsyncEventArgs.RemoteEndPoint    = _connectEndPoint;
        _socketSendAsyncEventArgs.SetBuffer(_sendBuffer, 0, _sendBuffer.Length);
        _socketSendAsyncEventArgs.Completed        += SendCallback;

        _socketAsyncDone = new System.Threading.ManualResetEvent(false);

        _socket.ConnectAsync(_socketConnectAsyncEventArgs);
    }

    private void ConnectCallback(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError == SocketError.Success)
        {
        } 
        else
        {
            Debug.LogError(string.Format("Socket ConnectCallback `{0}`", e.SocketError.ToString()));
        }

        // This fires on success too, with SocketError.Success, so it serves as the general
        // connect-result notification.
        if (OnConnectError != null)
        {
            OnConnectError(e.SocketError);
        }

        e.Dispose();
        _isConnecting = false;
    }

    private void ReceiveCallback(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError == SocketError.Success)
        {
            if (e.BytesTransferred > 0)
            {
                OnReceiveCallback(e.Buffer, e.BytesTransferred);
            }
            else
            {
                // Zero bytes means the server closed the connection.
                _socket.Close();

                if (OnDisconnectCallback != null)
                {
                    OnDisconnectCallback(e);
                }
            }
        }

        // Restores offset 0 and the full buffer length so the next ReceiveAsync can fill the whole
        // buffer again.
        _socketReceiveAsyncEventArgs.SetBuffer(0, e.Buffer.Length);

        // Clearing the flag lets the next Update post a new receive.
        _isSocketReceiveAsync = false;
    }

    private void SendCallback(object sender, SocketAsyncEventArgs e)
    {
        if (OnSendResult != null)
        {
            OnSendResult(e.SocketError);
        }

        _isSocketSendAsync = false;
    }

    public void Disconnect()
    {
        if(_socket.Connected)
        {
            _socket.Shutdown(SocketShutdown.Both);
            _socket.Close();
        }
    }

    /// <summary>
    /// Returns true only when the socket is connected and no send is still pending.
    /// </summary>
    public bool Enable()
    {
        if(!_socket.Connected)
        {
            return false;
        }

        if(_isSocketSendAsync)
        {
            return false;
        }

        return true;
    }

    private void UpdateSend(System.IO.MemoryStream sendPacket)
    {
        if (_isSocketSendAsync)
        {
            return;
        }
        
        if (sendPacket.Length <= 0)
        {
            return;
        }

        // The send buffer only grows: a 300-byte packet with a 256-byte buffer allocates 300
        // bytes, and the SetBuffer call below points the args at the new array.
        if(_sendBuffer.Length < sendPacket.Length)
        {
            _sendBuffer = new byte[sendPacket.Length];
        }
        
        sendPacket.Seek(0, System.IO.SeekOrigin.Begin);
        int sendCount = sendPacket.Read(_sendBuffer, 0, (int)Math.Min(sendPacket.Length, _sendBuffer.Length));
        // Emptying the caller's stream means the next frame sends only data written after this
        // call.
        sendPacket.SetLength(0);
        
        _socketSendAsyncEventArgs.SetBuffer(_sendBuffer, 0, sendCount);
        _isSocketSendAsync = true;
        
        // SendAsync returns false when it completed synchronously, in which case Completed is not
        // raised, so the callback is run here to clear the flag.
        if (!_socket.SendAsync(_socketSendAsyncEventArgs))
        {
            SendCallback(this, _socketSendAsyncEventArgs);
        }
    }

    private void UpdateReceive()
    {
        // No receive is posted while a send is pending, so in a frame where the send stays
        // asynchronous, receiving waits for a later Update.
        if(_isSocketSendAsync)
        {
            return;
        }

        if(_isSocketReceiveAsync)
        {
            return;
        }

        _isSocketReceiveAsync = true;  
        // As with sending, a synchronous completion is handled inline because no Completed event
        // follows.
        if (!_socket.ReceiveAsync(_socketReceiveAsyncEventArgs))  
        { 
            ReceiveCallback(this, _socketReceiveAsyncEventArgs);  
        }
    }

    /// <summary>
    /// Exceptions from posting a send or receive are logged rather than rethrown, so one failed
    /// frame does not break the caller's update loop.
    /// </summary>
    public void Update(System.IO.MemoryStream sendPacket)
    {
        if (Enable())
        {
            try
            {
                UpdateSend(sendPacket);
                UpdateReceive();
            }
            catch(Exception error)
            {
                Debug.LogError(string.Format("Send or Receive Fails: {0}\n{1}", error.Message, error.StackTrace));
            }
        }
    }
}
