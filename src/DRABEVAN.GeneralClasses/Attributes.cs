/*
 * Defines a field attribute holding an integer sort position, which GetOrderedEnumValues reads to
 * order enum members.
 */
using System;

namespace DRABEVAN.GeneralClasses
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumOrderAttribute : Attribute
    {
        public int Order { get; private set; }
        public EnumOrderAttribute(int order)
        {
            this.Order = order;
        }
    }
}
