// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace: project files import it but call none of its members.
namespace Facebook.MiniJSON
{
}
