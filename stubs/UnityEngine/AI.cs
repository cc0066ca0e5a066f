// Stand-in for UnityEngine.AI: the game only imports the namespace.
namespace UnityEngine.AI
{
    internal static class Placeholder
    {
    }
}
