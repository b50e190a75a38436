/// <summary>
/// Sorts audio clips into BGM, UISound and Sound, valued 0 to 2.
/// </summary>
public enum AudioClipType
{
    BGM,
    UISound,
    Sound
}
