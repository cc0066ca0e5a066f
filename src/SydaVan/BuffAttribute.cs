using System;

namespace SydaVan
{
    /// <summary>
    /// Names a buff expand config and the BuffExpandAbilityEntity subclass it creates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class BuffAttribute : Attribute
    {
        public BuffAttribute(string type, int order, Type abilityType)
        {
            this.Type = type;
            this.Order = order;
            this.AbilityType = abilityType;
        }

        public string Type { get; private set; }
        public int Order { get; private set; }
        public Type AbilityType { get; private set; }
    }
}
