/*
 * A destructible unit that dies when touched by a weapon-tagged collider. Dying removes its body,
 * collider and 2D nav obstacle, so it stops blocking and stops receiving triggers. The sprite then
 * switches to the dead image and a sound plays.
 */
using DG.Tweening;
using UnityEngine;

public class UnitController : MonoBehaviour
{
    public SpriteRenderer mSprite;

    public Sprite mDeadSprite;

    public AudioClip mAudioClicp;

    private bool mIsDead;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public void Dead()
    {
        if (mIsDead)
        {
            return;
        }
        mIsDead = true;
        // Each component is checked before it is destroyed, because units may lack any of them.
        Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            Destroy(body);
        }

        Collider2D collider = gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            Destroy(collider);
        }

        NavMeshObstacle2D nav = gameObject.GetComponent<NavMeshObstacle2D>();
        if (nav != null)
        {
            Destroy(nav);
        }

        mSprite.sprite = mDeadSprite;

        AudioManager.Instance.PlaySound(mAudioClicp);
    }

    private void FadeOut() {
        var seq = DOTween.Sequence();
        seq.Append(mSprite.DOFade(0, 0.5f));
        seq.AppendCallback(() => {
            Destroy(gameObject);
        });
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == Constant.TAG_WEAPON)
        {
            Dead();
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // The stay callback also catches weapons that were already overlapping; Dead acts only
        // once, though calls can come before the collider's deferred removal takes effect.
        if (collision.tag == Constant.TAG_WEAPON)
        {
            Dead();
        }
    }
}
