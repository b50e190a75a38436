/// <summary>
/// Namespace named by the using lines of the event rule screen; it holds no types.
/// </summary>
namespace KitFramework.UI
{
}
