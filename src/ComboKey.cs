/*
 * Detects two keys pressed in order, each within allowedTimeBetweenButtons of the previous press.
 * Check keeps its progress in currentIndex across calls, so it must be called every frame to catch
 * each GetKeyDown.
 */
using UnityEngine;

public class ComboKey : Persistant
{
	private int currentIndex;
	private float timeLastButtonPressed;

	public float allowedTimeBetweenButtons = 0.3f;

	private bool Check(KeyCode[] buttons)
	{
		// A press that comes too late restarts the combo: with the last press at 1.0s and now at
		// 1.4s, 1.4 > 1.3, so currentIndex returns to 0.
		if (Time.time > timeLastButtonPressed + allowedTimeBetweenButtons)
			currentIndex = 0;
		
		if (currentIndex < buttons.Length)
		{
			if (Input.GetKeyDown(buttons[currentIndex]))
			{
				timeLastButtonPressed = Time.time;
				currentIndex++;
			}
			if (currentIndex >= buttons.Length)
			{
				// Resets after a full match so the next call begins a new combo.
				currentIndex = 0;
				return true;
			}
			return false;
		}
		return false;
	}

    public bool GetKey(KeyCode Input1, KeyCode Input2)
    {
        KeyCode[] Inputstates = new KeyCode[] { Input1, Input2 };
        return Check(Inputstates);
    }

}
