/*
 * Wraps the phone's root frame so view models can change pages without holding the frame
 * themselves; the static URIs name the three page destinations passed to Navigate.
 */
namespace RalteNia.PhotoTouch.Model
{
    using System;
    using Microsoft.Phone.Controls;

    public class NavigationManager
    {
        public static readonly Uri ChooseImagesUri = new Uri("/View/ChooseImagesView.xaml", UriKind.Relative);
        public static readonly Uri ChooseFrameUri = new Uri("/View/ChooseFrameView.xaml", UriKind.Relative);
        public static readonly Uri ProcessingUri = new Uri("/View/Processing/ProcessingView.xaml", UriKind.Relative);

        private PhoneApplicationFrame RootFrame { get; set; }

        public NavigationManager(PhoneApplicationFrame rootFrame)
        {
            RootFrame = rootFrame;
        }

        public void Navigate(Uri source)
        {
            RootFrame.Navigate(source);
        }

        public void GoBack()
        {
            RootFrame.GoBack();
        }
    }
}
