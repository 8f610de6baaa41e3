/*
 * Looks up the bound dictionary using the ConverterParameter as the key and returns the entry, so
 * one dictionary can feed several bindings with different keys; a value that is not an IDictionary
 * gives null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    public class SwitchKeyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dict = value as IDictionary; 
            return dict?[parameter]; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
