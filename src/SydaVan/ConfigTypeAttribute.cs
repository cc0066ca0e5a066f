using System;

namespace SydaVan
{
    /// <summary>
    /// Tags a data asset class with its kind of config.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class ConfigTypeAttribute : Attribute
    {
        public ConfigTypeAttribute(string type)
        {
            this.Type = type;
        }

        public string Type { get; private set; }
    }
}
