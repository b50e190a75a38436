/// <summary>
/// Namespace named by the using lines of the dialog and event screens; it holds no types.
/// </summary>
namespace TalteNo
{
}
