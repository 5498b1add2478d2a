// Stand-in for System.Windows of Silverlight for Windows Phone 7.1: dependency properties, the elements
// the app and its libraries use, the application object and the message box. There is no layout: an
// element's actual size is the size it is given.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        internal object DefaultValue { get; private set; }

        internal PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata metadata)
        {
            Metadata = metadata ?? new PropertyMetadata(null);
        }

        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            // Any value is stored without checking it against the registered type, whereas
            // Silverlight rejects a mismatched value with an exception.
            values[dp] = value;
            if (!Equals(oldValue, value) && dp.Metadata.PropertyChangedCallback != null)
            {
                // These args carry no OldValue, NewValue or Property, unlike Silverlight's.
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs());
            }
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class FrameworkElement : DependencyObject
    {
        private double width;
        private double height;

        public FrameworkElement()
        {
            Resources = new ResourceDictionary();
        }

        /// <summary>
        /// This event is never raised here, since only this class can raise it and nothing does,
        /// whereas Silverlight raises it once the element joins the visual tree.
        /// </summary>
        public event RoutedEventHandler Loaded;

        public event SizeChangedEventHandler SizeChanged;

        public ResourceDictionary Resources { get; private set; }

        public object DataContext { get; set; }

        public Geometry Clip { get; set; }

        public Thickness Margin { get; set; }

        public double Width
        {
            get { return width; }
            // Width and Height start at 0 here, whereas Silverlight starts them at NaN; setting
            // either one raises SizeChanged at once, even with the same value, while Silverlight
            // raises it after layout when the actual size changes.
            set { width = value; OnSizeChanged(); }
        }

        public double Height
        {
            get { return height; }
            set { height = value; OnSizeChanged(); }
        }

        public double ActualWidth
        {
            get { return Width; }
        }

        public double ActualHeight
        {
            get { return Height; }
        }

        private void OnSizeChanged()
        {
            if (SizeChanged != null)
            {
                SizeChanged(this, new SizeChangedEventArgs());
            }
        }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public ResourceDictionary Resources { get; private set; }

        public IList<object> ApplicationLifetimeObjects { get; private set; }

        public SilverlightHost Host { get; private set; }

        public FrameworkElement RootVisual { get; set; }

        /// <summary>Loads the application's XAML, as the phone's build does from App.xaml.</summary>
        protected void InitializeComponent()
        {
            XamlLoader.Load(this, Resources);
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        OK,
        Cancel
    }

    public static class MessageBox
    {
        /// <summary>Prints the message; where there is a choice, the person's next input line answers it: OK, else Cancel.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[" + caption + "] " + messageBoxText + (button == MessageBoxButton.OKCancel ? " (OK/Cancel)" : ""));
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }

            string answer = Console.ReadLine();
            return answer != null && answer.Trim().Equals("OK", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}
