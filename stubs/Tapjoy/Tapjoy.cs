// Stand-in for the Tapjoy SDK: the game imports the namespace and uses nothing in it.
namespace Tapjoy
{
    internal static class TapjoyNamespace
    {
    }
}
