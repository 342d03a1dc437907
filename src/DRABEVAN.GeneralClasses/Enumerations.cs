/*
 * Reads attributes off enum members: a Description text for display, falling back to the member
 * name, and an EnumOrder number used to sort every value of an enum type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DRABEVAN.GeneralClasses
{
    public static class Enumerations
    {
        public static string GetEnumDescription(Enum value)
        {
            // The field is found by ToString, so a value with no named member yields a null field
            // and this line throws.
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            return attributes != null && attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public static IEnumerable<T> GetOrderedEnumValues<T>() where T : struct, IConvertible
        {
            var enumType = typeof(T);
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(enumType + " must be an enumerated type");
            }
            // Sorting uses EnumOrder rather than the underlying value; since OrderBy is deferred,
            // a member lacking the attribute throws only when the result is enumerated.
            return Enum.GetValues(typeof(T)).Cast<T>().OrderBy(enumValue =>
            {
                string s = enumValue.ToString();
                Object[] attrs = enumType.GetMember(s)[0].GetCustomAttributes(typeof(EnumOrderAttribute), false);
                if (attrs.Count<Object>() == 0)
                    throw new Exception("Missing EnumOrder attribute on enum value " + s);
                return ((EnumOrderAttribute)attrs.First()).Order;
            });
        }
    }
}
