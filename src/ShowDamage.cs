/*
 * Spawns a floating damage number per hit. It plays a sound and projects the world position to the
 * screen and into mDamageRoot local space. It then clones the crit or normal template beside that
 * template and runs a DOTween sequence: scale from 0 to 1 over 0.5 s, fade out over 0.5 s, then
 * destroy the clone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SydaVan;

/// <summary>
///  显示伤害值
/// </summary>
public class ShowDamage : ShowBattleInfo
{
    public Transform mDamageRoot;
    public Text mDamage;        // 普通伤害
    public Text mDamageCrit;    // 暴击伤害为了格式，暴击等于暴击伤害+正常伤害
    
    void Start()
    {
        ;
    }
    
    protected override void _showDamage(GroupType groupType, Vector3 position, int damage, bool crit)
    {
        AudioManager.Instance.PlaySound("Sound/damage");
        
        var worldToScreenPoint = Camera.main.WorldToScreenPoint(position);
        var localPoint = mDamageRoot.InverseTransformPoint(worldToScreenPoint);

        Text damageTemplate;
        if (crit)
        {
            damageTemplate = mDamageCrit;
        }
        else
        {
            damageTemplate = mDamage;
        }

        Text damageText = GameObject.Instantiate(damageTemplate);
        damageText.transform.SetParent(damageTemplate.transform.parent);
        // The clone starts at zero scale so the first tween grows it into view. Its position is
        // set after parenting so it lands in the parent's space.
        damageText.transform.localScale = Vector3.zero;
        damageText.transform.localPosition = localPoint;
        damageText.gameObject.SetActive(true);
        damageText.text = damage.ToString();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(damageText.transform.DOScale(1, 0.5f));
        sequence.Append(damageText.DOFade(0, 0.5f));
        sequence.AppendCallback(() =>
        {
            GameObject.Destroy(damageText.gameObject);
        });
        
    }
}
