// Stand-in for the 2D NavMesh package's obstacle component; it only marks the object.
using UnityEngine;

public class NavMeshObstacle2D : MonoBehaviour
{
}
