/*
 * Exercises four of the library's parts on one bare FrameworkElement, with no running app. It
 * turns clipping on and prints the clip before and after a width change. It attaches a tap trigger
 * and raises the tap through Device.Raise, calls two converters directly, and reads each item of a
 * virtualized source. Each step writes its result to the console, so the output shows how each
 * part behaves.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using PhoneStandIn;
using RalteNia.SilverlightExtensions.ClipToBounds;
using RalteNia.SilverlightExtensions.Converter;
using RalteNia.SilverlightExtensions.DataSource;
using RalteNia.SilverlightExtensions.GestureBehaviour;

namespace RalteNia.SilverlightExtensions.Example
{
    /// <summary>Clips an element, taps it, converts two values and lists a data source.</summary>
    public static class Program
    {
        private class PrintAction : TriggerAction
        {
            protected override void Invoke(object parameter)
            {
                // This relies on the trigger passing a non-null parameter, such as the event's
                // args; a null one makes GetType throw.
                Console.WriteLine("Tapped: " + parameter.GetType().Name);
            }
        }

        public static void Main()
        {
            FrameworkElement element = new FrameworkElement { Width = 100, Height = 50 };
            ClipToBounds.ClipToBounds.SetClip(element, true);
            PrintClip(element);
            // Printing again after the width goes from 100 to 200 shows whether the clip follows
            // the element's new size.
            element.Width = 200;
            PrintClip(element);

            TapTrigger tap = new TapTrigger();
            tap.Actions.Add(new PrintAction());
            Interaction.GetTriggers(element).Add(tap);
            // GetGestureListener gives the element's one listener and creates it on first use.
            // Raise invokes the handlers on that listener's Tap event and does nothing when none
            // is attached.
            Device.Raise(GestureService.GetGestureListener(element), "Tap", new GestureEventArgs());

            Console.WriteLine("BoolToNegationConverter(true) = " + new BoolToNegationConverter().Convert(true, typeof(bool), null, null));
            Console.WriteLine("StringToVisibilityConverter(\"Done\", \"Done\") = " + new StringToVisibilityConverter().Convert("Done", typeof(Visibility), "Done", null));

            VirtualizedDataSource<string> source = new VirtualizedDataSource<string>(new[] { "one", "two", "three" });
            for (int i = 0; i < source.Count; i++)
            {
                DataItem<string> item = (DataItem<string>)source[i];
                Console.WriteLine("[" + item.Index + "] " + item.Data);
            }
        }

        private static void PrintClip(FrameworkElement element)
        {
            // A Clip that is not a RectangleGeometry makes this cast throw.
            Rect clip = ((RectangleGeometry)element.Clip).Rect;
            Console.WriteLine("Clip: " + clip.X + "," + clip.Y + " " + clip.Width + "x" + clip.Height);
        }
    }
}
