/*
 * Keeps a waypoint marker in the scene but hides it by setting its alpha to zero.
 */
using UnityEngine;

public class MovePointController : MonoBehaviour
{
    public SpriteRenderer mPoint;

    void Start()
    {
        mPoint.color = new Color(1, 1, 1, 0);
    }
    
    void Update()
    {
        
    }
}
