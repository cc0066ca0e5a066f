/*
 * Drives one adventure entry in a list. InitItem stores an id, a difficulty level and an optional
 * callback, and fills in the name and the difficulty background. ShowSelect toggles the highlight
 * for a matching pair, and ButtonClick hands the stored pair back through the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventureItemCtrl : MonoBehaviour
{
    public Text mAdventureName;
    public Image mDifficultBg;
    public Sprite[] mDifficltSprites;
    public Image mSelectImage;

    string mAdventureID;
    int mAdventureDifficlut;
    System.Action<string, int> mCallBack;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitItem(string id, int level, System.Action<string, int> callBack = null)
    {
        mCallBack = callBack;
        mAdventureDifficlut = level;
        // Level is 1-based, so level 1 picks element 0 and level must lie between 1 and the sprite
        // count.
        mDifficultBg.sprite = mDifficltSprites[level - 1];
        mAdventureID = id;
        Static_Adventure_t adventureData = StaticDataInterface.Adventure.GetAdventureData(id, level);
        mAdventureName.text = adventureData.Name;
    }


    public void ShowSelect(string id, int level)
    {
        mSelectImage.gameObject.SetActive(mAdventureID == id && mAdventureDifficlut == level);
    }

    public void ButtonClick()
    {
        mCallBack?.Invoke(mAdventureID, mAdventureDifficlut);
    }
}
