/// <summary>
/// Separates a development build (0) from a release build (1).
/// </summary>
public enum APP_BUILD
{
    APP_DEVELOP,
    APP_RELEASE
}
