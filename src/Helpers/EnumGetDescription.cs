namespace ZenteLio.Helpers
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class EnumGetDescription
    {
        /// <summary>
        /// Returns the first attribute's description, or the member name when the field has no
        /// attributes or the first is not a description.
        /// </summary>
        public static string GetDescription(this Enum enumObj)
        {
            // A combined flags value or an undefined number has no matching field, so GetField
            // returns null here.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            object[] attribArray = fieldInfo.GetCustomAttributes(false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                // Only the first attribute is examined; if it is not a DescriptionAttribute, the
                // member name is returned.
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib == null ? enumObj.ToString() : attrib.Description;
            }
        }
    }
}
