/*
 * Draws an on-screen debug panel when enabled, listing each watched object by name and offering a
 * slider for the global time scale.
 */
using UnityEngine;

[System.Serializable]
public class DebugAnimations : MonoBehaviour
{
	public GameObject[] debugObjects;
	public string[] debugObjectNames;
	public Rect boxRect = new Rect(20, 20, 250, 250);
	public Rect labelRect = new Rect(20, 280, 50, 30);
	public Rect sliderRect = new Rect(70, 280, 120, 15);
	public bool enable = false;
	
	private AnimationState stateRef;
	private AnimationClip clipRef;
	private string debugText;
	public GUISkin myGUISkin;
	
	
	void Start()
	{
		// Start replaces any inspector-assigned list, so only this object is watched.
		debugObjects = new GameObject[1];
		debugObjects[0] = this.gameObject;
	}
	
	void OnGUI()
	{
		if (enable)
			{
			
		GUI.skin = myGUISkin;
		
		debugText = string.Empty;
		
		for (int i = 0; i < debugObjects.Length; i++)
		{
			// A missing or empty name falls back to the index, for example "Object 0:".
			if (debugObjectNames.Length > i && !string.IsNullOrEmpty(debugObjectNames[i]))
				debugText += debugObjectNames[i] + ":\n";
			else
				debugText += "Object " + i + ":\n";
			
			foreach(AnimationState anim in debugObjects[i].animation)
			{
				if (debugObjects[i].animation.IsPlaying(anim.name))
				{
				}
			}
		}
		
		GUI.Box(boxRect, debugText);
		
		GUI.Label(labelRect, "Timescale");
		
		// Writes Time.timeScale on every GUI pass, scaling the whole game from 0 (paused) to 1
		// (normal).
		Time.timeScale = GUI.HorizontalSlider(sliderRect, Time.timeScale, 0.0f, 1.0f);
			}
	}
	
}
