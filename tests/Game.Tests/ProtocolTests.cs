/*
 * Checks the packet layer without a socket. Frame builds a masked frame with PlayerPacket's
 * encoders. Receive feeds bytes to DecodeProtocol together with a stream that the caller keeps for
 * leftovers. HandleAllProtocals then runs the callback registered for each complete frame's two
 * kind bytes. Each callback reads its payload with Decode calls in the same order the payload was
 * written. The last two facts start the engine, or the engine and both servers, so that the packet
 * reaches PlayerControl's handlers, the log and the login screen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
	/// <summary>
	/// Applies the same one-byte XOR to every byte, so an expected frame can be written as plain
	/// bytes and compared with what EncodeProtocol produced.
	/// </summary>
	private static byte[] Masked(params byte[] plain)
	{
		return plain.Select(b => (byte)(b ^ 0xDA)).ToArray();
	}

	/// <summary>What DecodeProtocol gets from the socket: the bytes, then as many reads as there are parts.</summary>
	private static void Receive(PlayerPacket packet, MemoryStream received, byte[] bytes)
	{
		// DecodeProtocol gets its own copy, so whatever it does with its buffer never reaches the
		// frame arrays that a fact reuses, as FramesAreCutOutWhateverTheReads does with first and
		// second.
		byte[] copy = (byte[])bytes.Clone();
		packet.DecodeProtocol(received, copy, copy.Length);
	}

	/// <summary>
	/// Runs the payload encoders on a fresh packet and wraps the result with the two kind bytes;
	/// ClearEncodeBuffer runs only after the frame's bytes have been taken.
	/// </summary>
	private static byte[] Frame(byte main, byte sub, Action<PlayerPacket> payload)
	{
		PlayerPacket packet = new PlayerPacket();
		payload(packet);
		byte[] frame = packet.EncodeProtocol(main, sub).ToArray();
		packet.ClearEncodeBuffer();
		return frame;
	}

	private static string CapturedLog(Action action)
	{
		// Keeps the console writer so the finally block can restore it even when the action
		// throws; otherwise later output would keep landing in this StringWriter.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void AFrameIsHeaderLengthKindsAndPayloadAllMasked()
	{
		// With an empty payload the length is 2, counting only the main and sub kind bytes, and it
		// is written as four little-endian bytes.
		Assert.Equal(Masked(0x73, 0x59, 2, 0, 0, 0, 1, 8), Frame(1, 8, p => { }));

		byte[] frame = Frame(3, 4, p =>
		{
			p.EncodeUInt16(0x1234);
			p.EncodeUInt32(0x01020304);
			p.EncodeString("ab");
		});
		// Length 16 is 2 kind bytes, 2 for the UInt16, 4 for the UInt32, 4 for the string's count
		// (2, the characters of "ab") and 4 for its two UTF-16 little-endian characters; every
		// number is written low byte first.
		Assert.Equal(Masked(0x73, 0x59, 16, 0, 0, 0, 3, 4, 0x34, 0x12, 4, 3, 2, 1, 2, 0, 0, 0, (byte)'a', 0, (byte)'b', 0), frame);
	}

	[Fact]
	public void FramesAreCutOutWhateverTheReads()
	{
		byte[] first = Frame(3, 1, p => { p.EncodeUInt8(2); p.EncodeUInt64(123456789012ul); });
		byte[] second = Frame(2, 2, p => p.EncodeString("今天的題目"));
		PlayerPacket packet = new PlayerPacket();
		// This stream carries undecoded leftovers from one read to the next, so every Receive on
		// this packet must get the same object.
		MemoryStream received = new MemoryStream();
		string seen = "";
		packet.AddProtocolCallback(3, 1, () => seen += "3-1:" + packet.DecodeUInt8() + "," + packet.DecodeUInt64() + ";");
		packet.AddProtocolCallback(2, 2, () => seen += "2-2:" + packet.DecodeString() + ";");

		// One frame split over two reads, the cut inside the length.
		Receive(packet, received, first.Take(4).ToArray());
		// Four bytes are the two leading bytes plus half the length, so no frame is complete yet
		// and no callback may run.
		packet.HandleAllProtocals();
		Assert.Equal("", seen);
		Receive(packet, received, first.Skip(4).ToArray());
		packet.HandleAllProtocals();
		Assert.Equal("3-1:2,123456789012;", seen);

		// Two frames joined in one read, and the start of a third.
		seen = "";
		// Seven bytes of the second frame are its two leading bytes, its length and its main kind,
		// but not its sub kind. That partial frame must wait for the last read while the two whole
		// frames ahead of it are handled.
		Receive(packet, received, first.Concat(second).Concat(second.Take(7)).ToArray());
		packet.HandleAllProtocals();
		Assert.Equal("3-1:2,123456789012;2-2:今天的題目;", seen);
		Receive(packet, received, second.Skip(7).ToArray());
		packet.HandleAllProtocals();
		Assert.Equal("3-1:2,123456789012;2-2:今天的題目;2-2:今天的題目;", seen);
	}

	[Fact]
	public void AnEmptyOrMissingStringReadsAsEmpty()
	{
		byte[] frame = Frame(2, 7, p => { p.EncodeString(""); p.EncodeString("女"); });
		PlayerPacket packet = new PlayerPacket();
		string seen = null;
		// Reads three strings from a payload that holds two, to see what a read past the end
		// returns.
		packet.AddProtocolCallback(2, 7, () => seen = "[" + packet.DecodeString() + "][" + packet.DecodeString() + "][" + packet.DecodeString() + "]");
		Receive(packet, new MemoryStream(), frame);
		packet.HandleAllProtocals();
		// The empty string, the one-char string, then nothing left: empty again.
		Assert.Equal("[][女][]", seen);
	}

	[Fact]
	public void AnUnknownKindIsLoggedAndTheNextMessageStillHandled()
	{
		// Starts the program in fresh folders and runs the engine so that PlayerControl exists;
		// its packet carries the handlers that set PlayerData, such as the one for 2-4.
		string dir = TestEnv.NewFolder();
		TestEnv.Start(Path.Combine(dir, "persistent"), Path.Combine(dir, "cache"));
		EngineHost.Run(0.3f);
		PlayerControl.InitControl(new GameObject("Client"));
		PlayerPacket packet = PlayerControl.CurrentControl.PlayerPacket;

		byte[] unknown = Frame(9, 9, p => p.EncodeUInt32(7));
		byte[] outside = Frame(255, 1, p => { });
		// The 2-4 frame carries two UInt8 values, read as ServerNo 3 and ServerFlow 5. It comes
		// last, so those values show that both bad frames before it were passed over.
		byte[] serverNo = Frame(2, 4, p => { p.EncodeUInt8(3); p.EncodeUInt8(5); });
		Receive(packet, new MemoryStream(), unknown.Concat(outside).Concat(serverNo).ToArray());
		string log = CapturedLog(packet.HandleAllProtocals);

		// 9-9 has no handler; 255 is outside the handler table, so its lookup throws, caught and logged.
		string[] errors = log.Split('\n').Where(line => line.StartsWith("[error]", StringComparison.Ordinal)).ToArray();
		// There must be exactly two error lines, one per bad frame, and they follow frame order,
		// so the first one names the missing 9-9 handler.
		Assert.Equal(2, errors.Length);
		Assert.Contains("沒有設定協定接口 Protocol_9_9()", errors[0]);
		Assert.Equal(3, PlayerControl.CurrentControl.PlayerData.ServerNo);
		Assert.Equal(5, PlayerControl.CurrentControl.PlayerData.ServerFlow);
	}

	[Fact]
	public void EachLoginResultShowsItsText()
	{
		// Both servers serve the project's Assets folder, and the finally block stops them
		// whatever happens.
		string assets = Path.Combine(TestEnv.ProjectDir, "Assets");
		FileServer files = ServerSetup.StartFileServer(assets);
		GameServer game = ServerSetup.StartGameServer(assets);
		try
		{
			string dir = TestEnv.NewFolder();
			TestEnv.Start(Path.Combine(dir, "persistent"), Path.Combine(dir, "cache"));
			Stopwatch clock = Stopwatch.StartNew();
			// Steps the engine 0.1 seconds at a time for at most 60 seconds of wall-clock time
			// until the login screen shows; the assert after the loop turns a timeout into a clear
			// failure.
			while (!(LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible) && clock.Elapsed.TotalSeconds < 60)
			{
				EngineHost.Run(0.1f);
			}
			Assert.True(LoginUI.ObjectInstance && LoginUI.ObjectInstance.Visible, "no login screen");

			Login.Instance.LoginAccountType = Login.AccountType.Normal;
			PlayerPacket packet = PlayerControl.CurrentControl.PlayerPacket;
			// Every index of CStr.LoginResult is sent as the single UInt8 of a 1-1 frame, so each
			// new result text becomes a new case here.
			for (byte code = 0; code < CStr.LoginResult.Length; code++)
			{
				// As after C:1-1, the "connecting" loading is up when the answer comes.
				Loading.Instance.Show(true, LoadingKind.ServerConnect);
				Receive(packet, new MemoryStream(), Frame(1, 1, p => p.EncodeUInt8(code)));
				packet.HandleAllProtocals();
				EngineHost.Run(0.1f);
				GameObject text = Driver.Find("UI_005(Clone)/L01");
				if (code == 0 || code == 5)
				{
					// Success has no text; a duplicate login is retried quietly for its first 15 seconds.
					Assert.Null(text);
					continue;
				}
				Assert.NotNull(text);
				Assert.Equal(CStr.LoginResult[code], text.GetComponent<UILabel>().text);
				// Dismissing the dialog means the next code's Driver.Find cannot pick up this
				// code's label.
				Assert.True(Driver.Click("UI_005(Clone)/B01(Clone)"));
				EngineHost.Run(0.1f);
			}
		}
		finally
		{
			game.Stop();
			files.Stop();
		}
	}
}
