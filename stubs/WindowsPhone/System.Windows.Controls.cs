// Stand-in for System.Windows.Controls, .Shapes and .Data of Silverlight for Windows Phone 7.1: the
// elements that the frame creators draw into a WriteableBitmap, the user control whose XAML is loaded,
// and the value converter interface.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        /// <summary>Loads the XAML whose x:Class is this type, as the phone's build does from the .xaml file.</summary>
        protected void InitializeComponent()
        {
            XamlLoader.Load(this, Resources);
        }
    }

    public class Grid : FrameworkElement
    {
        public Grid()
        {
            Children = new List<FrameworkElement>();
        }

        public List<FrameworkElement> Children { get; private set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public double FontSize { get; set; }

        public Brush Foreground { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
