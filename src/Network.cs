/// <summary>
/// Namespace named by the using lines of the lobby and taunt screens; it holds no types.
/// </summary>
namespace Network
{
}
