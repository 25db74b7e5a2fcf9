namespace ZenteLio.Helpers
{
    using System;
    using System.Linq;
    using System.Windows.Markup;

    /// <summary>
    /// XAML markup extension that turns an enum type into an array of value and description pairs
    /// for list controls.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        // The type of the enumeration
        private Type _enumType;

        // constructor, which takes the enumeration type
        public EnumerationExtension(Type enumType)
        {
            // A null type is rejected here, before the setter's enum check runs.
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }

            EnumType = enumType;
        }

        // get/set enumerationtype
        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                // Assigning the same type again does nothing, so the enum check only runs on a
                // change.
                if (_enumType == value)
                {
                    return;
                }

                // Nullable enums such as MyEnum? are accepted and stored as their underlying type.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                {
                    throw new ArgumentException("Type must be an Enum.");
                }

                _enumType = enumType;
            }
        }

        // ProvideValue returns an object, which we'll bind to.
        // In this case, it'll return an array of enumeration values and names that we can
        // bind our comboBox to.  It's easier to get a friendly name from this than just
        // the enumration names, which can be hard to read.
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Values come back in the enum's declared underlying value order, and a new array is
            // built on each call.
            var enumValues = Enum.GetValues(EnumType);

            return (from object enumValue in enumValues
                    select new EnumerationMember
                               {
                                   Value = enumValue,
                                   Description = GetDescription(enumValue)
                               }).ToArray();
        }

        private string GetDescription(object enumValue)
        {
            // Falls back to the member name when no DescriptionAttribute is present.
            var descriptionAttribute = EnumType.GetField(enumValue.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                .FirstOrDefault() as System.ComponentModel.DescriptionAttribute;

            return descriptionAttribute == null ? enumValue.ToString() : descriptionAttribute.Description;
        }

        public class EnumerationMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }

    }
}
