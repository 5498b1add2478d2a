using System.Windows;
using System.Windows.Media;

namespace RalteNia.SilverlightExtensions.ClipToBounds
{
    /// <summary>
    /// Attached property that clips a FrameworkElement to its own bounds, so children drawn outside
    /// them are cut off.
    /// </summary>
    public class ClipToBounds
    {
        /// <summary>
        /// Defaults to false. Every change runs OnClipPropertyChanged, which wires up the element.
        /// </summary>
        public static readonly DependencyProperty ClipProperty =
            DependencyProperty.RegisterAttached("Clip", typeof(bool), typeof(ClipToBounds),
            new PropertyMetadata(false, OnClipPropertyChanged));

        /// <summary>
        /// Handle changes to the ClipToBounds.Clip value, by adding
        /// our Loaded and SizeChanged events, then applying actual clipping.
        /// </summary>
        private static void OnClipPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Objects that are not a FrameworkElement get no clip and no handlers.
            var element = obj as FrameworkElement;

            // Call AttachClip to pick up initial values
            if (element != null)
            {

                // The clip is applied at once and again on Loaded and SizeChanged, because
                // ActualWidth and ActualHeight stay zero until layout has run.
                AttachClip(element);

                element.Loaded += element_Loaded;
                element.SizeChanged += element_SizeChanged;

            }

        }

        /// <summary>
        /// Attach the actual clipping.
        /// </summary>
        /// <param name="element">The element this will be imposed on.</param>
        static void AttachClip(FrameworkElement element)
        {
            if (GetClip(element) == true)
            {
                // The rectangle is in the element's own coordinates. For example, a 200x100
                // element clips to (0,0)-(200,100).
                element.Clip = new RectangleGeometry
                {
                    Rect = new Rect(0, 0, element.ActualWidth, element.ActualHeight)
                };
            }
            else
            {
                // Turning Clip off also clears any Clip value set elsewhere on the element.
                element.Clip = null;
            }
        }

        /// <summary>
        /// React to a size change by updating the clip.
        /// </summary>
        static void element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AttachClip(sender as FrameworkElement);
        }

        static void element_Loaded(object sender, RoutedEventArgs e)
        {
            AttachClip(sender as FrameworkElement);
        }

        public static bool GetClip(DependencyObject obj)
        {
            return (bool)obj.GetValue(ClipProperty);
        }

        public static void SetClip(DependencyObject obj, bool clip)
        {
            obj.SetValue(ClipProperty, clip);
        }
    }

}
