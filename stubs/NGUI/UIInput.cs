// Stand-in for NGUI's UIInput: keeps the typed value, shows it on its label, and reports changes.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect }
	public enum Validation { None, Integer }
	public enum KeyboardType { Default, NumberPad, PhonePad }

	[NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();

	public int characterLimit;
	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Color activeTextColor = Color.white;
	public Color caretColor = Color.white;

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = v;
			}
			EventDelegate.Execute(onChange);
		}
	}

	// What the host delivers for typed text: the field is cleared, the characters go in as the
	// keyboard would let them (validation, characterLimit), then the text is submitted.
	public void Submit(string typed)
	{
		StringBuilder text = new StringBuilder();
		foreach (char c in typed ?? "")
		{
			if (characterLimit > 0 && text.Length >= characterLimit)
			{
				break;
			}
			if (validation == Validation.Integer && !(char.IsDigit(c) || (c == '-' && text.Length == 0)))
			{
				continue;
			}
			text.Append(c);
		}
		value = text.ToString();
	}
}
