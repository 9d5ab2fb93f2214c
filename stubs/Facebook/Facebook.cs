// Stand-in for the Facebook SDK: ServerHelper only imports this namespace. A namespace without a
// type does not reach a referencing assembly, so it holds one empty internal class.
namespace Facebook.Unity
{
	internal static class FacebookStandIn
	{
	}
}
