using System;
using System.ComponentModel;
using System.Reflection;

namespace CommonLibrary
{
    public static class T_EnumHelper
    {
        /// <summary>
        /// The [Description] text of an enum value, or its name when it carries none. A value that
        /// no member of the enum holds throws.
        /// </summary>
        public static string GetDescription( Enum value_ )
        {
            FieldInfo field = value_.GetType().GetField( value_.ToString() );
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute( field, typeof( DescriptionAttribute ) );
            return attribute == null ? value_.ToString() : attribute.Description;
        }
    }
}
