// Stand-in for UnityEngine.AI: the game only imports the namespace.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
