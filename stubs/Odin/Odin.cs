// Stand-in for Odin Serializer: the game only imports the namespace Sirenix.Serialization.
namespace Sirenix.Serialization
{
    internal static class Placeholder
    {
    }
}
