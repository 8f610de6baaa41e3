using System;
using System.Globalization;

namespace SELMELIO.LantevanUtility
{
    /// <summary>Number parsing of values read from position strings and JSON.</summary>
    public static class MathConverter
    {
        /// <summary>Reads a float from a number or its text (invariant culture); false, and 0, when it is not one.</summary>
        public static bool TryObjectToFloat(object value, out float result)
        {
            result = 0f;
            if (value == null)
            {
                return false;
            }
            if (value is float f)
            {
                result = f;
                return true;
            }
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    result = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return float.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }
    }
}
