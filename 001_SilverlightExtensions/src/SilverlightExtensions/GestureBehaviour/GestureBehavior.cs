/*
 * Base behaviour for gestures on a FrameworkElement, carrying an Enabled flag that can be bound
 * from XAML.
 */
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class GestureBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The default of true means a behaviour counts as enabled until Enabled is set.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled",
                                                                                                 typeof (bool),
                                                                                                 typeof (GestureBehavior),
                                                                                                 new PropertyMetadata(
                                                                                                     true));

        /// <summary>
        /// XAML and bindings go straight to the dependency property, so logic added to this wrapper
        /// would be skipped.
        /// </summary>
        public bool Enabled
        {
            get { return (bool) GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }
    }
}
