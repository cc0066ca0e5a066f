/*
 * A pickup that adds one to the player's book count on touch. Destroy is deferred, so the line
 * after it still runs.
 */
using UnityEngine;

public class PropCtrl : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_PLAYER)
        {
            Destroy(gameObject);
            GameUiController.Instance.mSelfPlayerCtrl.mAddBookCount++;
        }
    }
}
