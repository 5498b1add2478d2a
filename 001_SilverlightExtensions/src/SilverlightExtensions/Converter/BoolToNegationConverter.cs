/*
 * Binding converter that flips a bool, so a true source shows as false on the target and a false
 * source as true.
 */
using System;
using System.Windows.Data;
using Microsoft.Phone.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.Converter
{
    /// <summary>
    /// A boolean converter.
    /// </summary>
    public class BoolToNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a bool, because the unboxing cast throws for null or for any other
            // type.
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
