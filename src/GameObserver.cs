/// <summary>
/// Messages sent through GameListener (frame rate changes from FramesPerSecond); they use the
/// numbers 0 to 2 that ClientObserver leaves free.
/// </summary>
public enum GameObserver
{
    FPS_VALUE = 0,
    FPS_LOW_TO_NORMAL = 1,
    FPS_LOW = 2,
}
