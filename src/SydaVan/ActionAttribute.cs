/*
 * Marks each action class with its editor label, an Order that ActionBase casts to ActionType, and
 * the execution entity type that CreateExecution instantiates; it is not inherited by subclasses.
 */
using System;

namespace SydaVan
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class ActionAttribute : Attribute
    {
        public ActionAttribute(string type, int order, Type excutionType)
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
