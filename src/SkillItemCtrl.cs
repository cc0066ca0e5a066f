using UnityEngine;
using UnityEngine.UI;

public class SkillItemCtrl : MonoBehaviour
{
    public Text mSkillDes;
    public Image mSkillBg;
    public Sprite[] mSkillBgSprites;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitItem(string skillDes)
    {
        mSkillDes.text = skillDes;
    }

    public void UpdateSkillBg(int index)
    {
        mSkillBg.sprite = mSkillBgSprites[index];
    }
}
