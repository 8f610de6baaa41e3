namespace lantevan.sdk.models.LessonData.Card.Animations
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// OffsetTypeConverter
    /// </summary>
    public class OffsetTypeConverter : TypeConverter
    {
        #region Public Methods

        /// <summary>
        /// Checks if conversion to the specified type is possible.
        /// </summary>
        /// <param name="context">Type descriptor context.</param>
        /// <param name="sourceType">Type from which the conversion has to be made.</param>
        /// <returns>True if conversion is possible to the specified destination type.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only text and Offset are declared as sources. A double in markup arrives as text.
            return sourceType.Equals(typeof(string)) || sourceType.Equals(typeof(Offset));
        }

        /// <summary>
        /// Converts the passed Source type to Offset.
        /// </summary>
        /// <param name="context">Type Descriptor</param>
        /// <param name="culture">Culture Info</param>
        /// <param name="value">Value containing offset value in source type.</param>
        /// <returns>Offset object created after converting the passed source type.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // An incoming Offset yields null. Every other value goes through Offset.Create, which
            // parses numbers first and then position codes.
            if (typeof(Offset).Equals(value.GetType()) == false)
                return Offset.Create(value);
            return null;
        }

        #endregion Public Methods
    }
}
