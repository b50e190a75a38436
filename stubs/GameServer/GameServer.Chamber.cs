// Stand-in for the game server's live TV show (4-x): the live flag, the queen's draw, the door round and the questions, judged answers, the show's end.
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	/// <summary>1-9 entry "the live chamber" (PlayerEntryType.WanWan).</summary>
	private const byte EntryChamber = 0;

	// S 4-5 results, as ChamberUI.DoAnswerResult reads them.
	private const byte ShowRight = 0;
	private const byte ShowWrong = 1;
	private const byte ShowTimeOut = 3;
	private const byte ShowRoundEnd = 4;

	private enum ShowStep
	{
		Draw,
		Question,
		Answers,
		Advert,
		RoundEnd,
	}

	/// <summary>One question of the show: its 4-4 kind (1, 2, 3: 2, 3, 4 answers), the right answer, and the challengers before and after it.</summary>
	private class ShowQuestion
	{
		public byte Kind;
		public byte Answer;
		public uint Challengers;
		public uint Remaining;
	}

	/// <summary>The show's own data: question 0 is the door round (kind 2: doors A, B, C), then three questions.</summary>
	private static readonly ShowQuestion[] ShowQuestions =
	{
		new ShowQuestion { Kind = 2, Answer = 2, Challengers = 1000, Remaining = 640 },
		new ShowQuestion { Kind = 1, Answer = 1, Challengers = 640, Remaining = 320 },
		new ShowQuestion { Kind = 2, Answer = 3, Challengers = 320, Remaining = 96 },
		new ShowQuestion { Kind = 3, Answer = 2, Challengers = 96, Remaining = 12 },
	};

	/// <summary>One round, a step for each "show next": the draw, each question shown then answered (an advert before the last), the round's end.</summary>
	private static readonly ShowStep[] RoundSteps =
	{
		ShowStep.Draw,
		ShowStep.Question, ShowStep.Answers,
		ShowStep.Question, ShowStep.Answers,
		ShowStep.Question, ShowStep.Answers,
		ShowStep.Advert,
		ShowStep.Question, ShowStep.Answers,
		ShowStep.RoundEnd,
	};

	private bool _live;
	/// <summary>The round step last taken; -1 before a round's draw.</summary>
	private int _showStep = -1;
	private int _question = -1;

	partial void RegisterChamber()
	{
		On(4, 5, OnShowAnswer);
		AddCommand("live", "live on|off: the TV show on the air (4-1 to everyone; off ends it: 4-8 to the players in it)", SetLive);
		AddCommand("show", "show [next]: the show's state; next takes its next step (draw, question, answers, advert, round end)", ShowCommand);
	}

	/// <summary>Login: 4-1 u8 live (1) or not (0); a new login is in no show until it enters the chamber again.</summary>
	private void SendLiveFlag(Connection c)
	{
		c.Player.InShow = false;
		c.Player.Challenging = false;
		c.Send(new FrameWriter().U8((byte)(_live ? 1 : 0)), 4, 1);
	}

	/// <summary>1-9 taken: entering the chamber while live joins the show; during a round (after its draw) it is 4-2 (1, not drawn) until the next draw.</summary>
	partial void OnEntrySelected(Connection c)
	{
		Player p = c.Player;
		p.InShow = _live && p.Entry == EntryChamber;
		p.Challenging = false;
		if (p.InShow && _showStep >= 0 && RoundSteps[_showStep] != ShowStep.RoundEnd)
		{
			c.Send(new FrameWriter().U8(1), 4, 2);
		}
	}

	/// <summary>The players in the chamber while the show is on, and those of them drawn into this round and not out yet.</summary>
	private List<Connection> Audience()
	{
		return _connections.Where(c => c.Player != null && c.Player.InShow).ToList();
	}

	private List<Connection> Challengers()
	{
		return Audience().Where(c => c.Player.Challenging).ToList();
	}

	private string SetLive(string[] words)
	{
		if (words.Length != 2 || words[1] != "on" && words[1] != "off")
		{
			return "usage: live on|off";
		}
		bool live = words[1] == "on";
		if (live == _live)
		{
			return "the show is already " + (live ? "on" : "off") + " the air";
		}
		int ended = 0;
		if (!live)
		{
			foreach (Connection c in Audience())
			{
				c.Send(new FrameWriter(), 4, 8);
				c.Player.InShow = false;
				c.Player.Challenging = false;
				ended++;
			}
		}
		_live = live;
		_showStep = -1;
		_question = -1;
		foreach (Connection c in _connections.Where(o => o.Player != null && o.Player.Created))
		{
			c.Send(new FrameWriter().U8((byte)(live ? 1 : 0)), 4, 1);
		}
		return live ? "the show is on the air" : "the show has ended for " + ended + " player(s)";
	}

	private string ShowCommand(string[] words)
	{
		if (words.Length == 1)
		{
			string step = _showStep < 0 ? "before the draw" : RoundSteps[_showStep] + (_question >= 0 ? " of question " + _question : "");
			return "show " + (_live ? "on the air, " + step : "off the air") + "; " + Audience().Count + " in the chamber, " + Challengers().Count + " challenging";
		}
		if (words.Length != 2 || words[1] != "next")
		{
			return "usage: show [next]";
		}
		if (!_live)
		{
			return "the show is off the air (live on)";
		}
		_showStep = (_showStep + 1) % RoundSteps.Length;
		switch (RoundSteps[_showStep])
		{
			case ShowStep.Draw:
				_question = -1;
				foreach (Connection c in Audience())
				{
					c.Player.Challenging = true;
					c.Player.ShowCorrect = 0;
					c.Player.AwaitedAnswer = -1;
					c.Send(new FrameWriter().U8(0), 4, 2);
				}
				return "the queen draws " + Challengers().Count + " player(s)";
			case ShowStep.Question:
				CloseAnswers();
				_question++;
				foreach (Connection c in Challengers())
				{
					c.Send(new FrameWriter().U8((byte)_question).U32(ShowQuestions[_question].Challengers), 4, 3);
				}
				return "question " + _question + " shown";
			case ShowStep.Answers:
				foreach (Connection c in Challengers())
				{
					c.Player.AwaitedAnswer = _question;
					c.Send(new FrameWriter().U8(ShowQuestions[_question].Kind), 4, 4);
				}
				return "answers open for question " + _question + " (" + (ShowQuestions[_question].Kind + 1) + " buttons, right " + ShowQuestions[_question].Answer + ")";
			case ShowStep.Advert:
				foreach (Connection c in Challengers())
				{
					c.Send(new FrameWriter(), 4, 7);
				}
				return "advert";
			default:
				CloseAnswers();
				foreach (Connection c in Challengers())
				{
					c.Player.Challenging = false;
					c.Send(new FrameWriter().U8(ShowRoundEnd), 4, 5);
				}
				return "round end";
		}
	}

	/// <summary>The answer time is over: a challenger whose answer has not come is out (4-5 time-out).</summary>
	private void CloseAnswers()
	{
		foreach (Connection c in Challengers().Where(o => o.Player.AwaitedAnswer >= 0))
		{
			c.Player.AwaitedAnswer = -1;
			c.Player.Challenging = false;
			c.Send(new FrameWriter().U8(ShowTimeOut), 4, 5);
		}
	}

	/// <summary>
	/// C 4-5: u8 answer (doors 1-3, answers 1-4, 0 time-out), one for each 4-4. Judged at once: S 4-5 u8 right (0), then 4-6 after the
	/// last question and 4-11 u32 the challengers left; or time-out (3) or wrong (1, u8 questions right, u32 challengers beaten), and out.
	/// </summary>
	private void OnShowAnswer(Connection c, FrameReader r)
	{
		byte answer = r.U8();
		Player p = c.Player;
		if (!p.InShow || !p.Challenging || p.AwaitedAnswer != _question || _question < 0)
		{
			c.Log("answer " + answer + " out of turn, ignored");
			return;
		}
		p.AwaitedAnswer = -1;
		ShowQuestion q = ShowQuestions[_question];
		if (answer == 0)
		{
			p.Challenging = false;
			c.Send(new FrameWriter().U8(ShowTimeOut), 4, 5);
		}
		else if (answer != q.Answer)
		{
			p.Challenging = false;
			c.Send(new FrameWriter().U8(ShowWrong).U8(p.ShowCorrect).U32(ShowQuestions[0].Challengers - q.Challengers), 4, 5);
		}
		else
		{
			if (_question > 0)
			{
				p.ShowCorrect++;
			}
			c.Send(new FrameWriter().U8(ShowRight), 4, 5);
			if (_question == ShowQuestions.Length - 1)
			{
				c.Send(new FrameWriter(), 4, 6);
			}
			c.Send(new FrameWriter().U32(q.Remaining), 4, 11);
		}
	}
}

public partial class Player
{
	/// <summary>Entered the chamber (1-9 entry 0) while the show was live.</summary>
	public bool InShow;
	/// <summary>Drawn into this round and not out yet.</summary>
	public bool Challenging;
	/// <summary>The question whose answer is awaited; -1 none.</summary>
	public int AwaitedAnswer = -1;
	/// <summary>Questions (not the door) answered right in this round.</summary>
	public byte ShowCorrect;
}
