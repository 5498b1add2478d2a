/*
 * Binding converter that turns a value into Visible or Collapsed by comparing it with the
 * converter parameter.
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
    /// Shows an element when the value equals the converter parameter.
    /// </summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // object.Equals matches both type and value: "A" against parameter "A" gives Visible,
            // a boxed 1 against "1" gives Collapsed, and two nulls count as equal.
            return object.Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
