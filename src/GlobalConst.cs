/// <summary>
/// Fixed values shared by the game.
/// </summary>
public static class GlobalConst
{
    /// <summary> Hearing distance for each of the 32 layers; [30] is the music source's. </summary>
    public static readonly float[] LAYER_DISTANCE = new float[] {
        500f, 500f, 500f, 500f, 500f, 500f, 500f, 500f,
        500f, 500f, 500f, 500f, 500f, 500f, 500f, 500f,
        500f, 500f, 500f, 500f, 500f, 500f, 500f, 500f,
        500f, 500f, 500f, 500f, 500f, 500f, 500f, 500f,
    };
}
