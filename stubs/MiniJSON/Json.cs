// Stand-in for MiniJSON (JSON helper): the namespace is imported by the game but none of its members are used.
namespace MiniJSON
{
	public static class Json {}
}
