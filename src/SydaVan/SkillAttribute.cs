using System;

namespace SydaVan
{
    /// <summary>
    /// Names a skill config and the SkillExecution subclass that runs it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class SkillAttribute : Attribute
    {
        public SkillAttribute(string type, int order, Type excutionType)
        {
            this.Type = type;
            this.Order = order;
            this.ExcutionType = excutionType;
        }

        public string Type { get; private set; }
        public int Order { get; private set; }
        public Type ExcutionType { get; private set; }
    }
}
