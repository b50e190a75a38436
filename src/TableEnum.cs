/// <summary>
/// Namespace named by the using lines of the entry, profile and quiz lobby screens; it holds no types.
/// </summary>
namespace TableEnum
{
}
