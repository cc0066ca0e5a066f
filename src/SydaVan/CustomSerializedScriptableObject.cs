using UnityEngine;

namespace SydaVan
{
    /// <summary>
    /// Base of the data assets: each has an id and a display name.
    /// </summary>
    public class CustomSerializedScriptableObject : ScriptableObject
    {
        public string Id;

        public string Name;
    }
}
