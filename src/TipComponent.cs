/*
 * Floating toast messages. AddTip clones the tip prefab under this object at y 200 with the given
 * text. Update moves every clone up 350 units per second and destroys each one once it is 500
 * above the prefab's own y.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using System.Collections.Generic;
public class TipComponent : MonoBehaviour
{
    //setTip预设
    public GameObject mTipPrefab;

    List<GameObject> mTipPrefabObjects = new List<GameObject>();

    //setTip单例
    private static TipComponent gManager;

    public static TipComponent GetInstance()
    {
        return gManager;
    }

    // Use this for initialization
    void Awake()
    {
        gManager = this;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < mTipPrefabObjects.Count; i++)
        {
            GameObject tipObject = mTipPrefabObjects[i];
            Vector3 localPosition = tipObject.transform.localPosition;
            tipObject.transform.localPosition = new Vector3(localPosition.x, localPosition.y + Time.deltaTime * 350, localPosition.z);
            float originY = mTipPrefab.transform.localPosition.y;
            if (tipObject.transform.localPosition.y >= originY + 500)
            {
                Destroy(tipObject);
                mTipPrefabObjects.Remove(tipObject);
                // Stepping i back keeps the tip that shifted into slot i from being skipped.
                i--;
            }
        }
    }


    public void AddTip(string content)
    {
        GameObject obj = GameObject.Instantiate(mTipPrefab);
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 200, 0);

        obj.transform.Find("TextName").GetComponent<Text>().text = content;
        obj.SetActive(true);
        mTipPrefabObjects.Add(obj);
        SetTipOffPosition();
    }

    private void SetTipOffPosition()
    {
        if (mTipPrefabObjects.Count <= 1)
        {
            return;
        }
        var height = ((RectTransform)mTipPrefab.transform).rect.height;
        var lastTip = mTipPrefabObjects[mTipPrefabObjects.Count - 1];
        var lastTip2 = mTipPrefabObjects[mTipPrefabObjects.Count - 2];

        // If the newest tip overlaps the one before it, all older tips are pushed up by the
        // missing gap. For example, height 80 with the previous tip at 230 and the new one at 200
        // gives offY = 80 − 230 + 200 = 50, which restores an 80 gap.
        if (lastTip2.transform.localPosition.y - lastTip.transform.localPosition.y < height)
        {
            var offY = height - lastTip2.transform.localPosition.y + lastTip.transform.localPosition.y;

            for (int i = 0; i < mTipPrefabObjects.Count - 1; i++)
            {
                var tip = mTipPrefabObjects[i];
                Vector3 localPosition = tip.transform.localPosition;
                tip.transform.localPosition = new Vector3(localPosition.x, localPosition.y + offY, localPosition.z);
            }
        }
    }
}
