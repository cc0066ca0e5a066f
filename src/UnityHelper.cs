/*
 * Sets an Image's sprite to the one ResourceManager loads from the given path.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity相关的辅助方法
/// </summary>
public static class UnityHelper
{
    /// <summary>
    /// 按Resources路径更换图片
    /// </summary>
    public static void UpdateSprite(string path, Image image)
    {
        image.sprite = ResourceManager.Instance.LoadResource<Sprite>(path);
    }
}
