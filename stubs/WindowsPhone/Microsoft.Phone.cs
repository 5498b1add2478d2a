// Stand-in for Microsoft.Phone (the frame, pages, application service, tasks and the store) and for the
// gestures of the Silverlight for Windows Phone Toolkit (GestureService, GestureListener, TransitionFrame).
// Pages are created from the XAML embedded in the app's assembly under their app-relative paths.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using PhoneStandIn;

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content)
        {
            Content = content;
        }

        public object Content { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace Microsoft.Phone.Controls
{
    public class ObscuredEventArgs : EventArgs
    {
    }

    public class PhoneApplicationPage : UserControl
    {
        public event EventHandler<CancelEventArgs> BackKeyPress;
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<KeyValuePair<Uri, object>> backStack = new Stack<KeyValuePair<Uri, object>>();

        public PhoneApplicationFrame()
        {
            Device.Frame = this;
        }

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public event EventHandler<ObscuredEventArgs> Obscured;

        public event EventHandler Unobscured;

        public object Content { get; private set; }

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        /// <summary>
        /// The sources of the pages below the current one, the nearest first. The phone keeps them while the app
        /// is tombstoned and sets them again when it activates the app; a page set so is created when Back reaches it.
        /// </summary>
        public IEnumerable<Uri> BackStack
        {
            // The real BackStack is a read-only list of JournalEntry objects, not of Uris.
            get
            {
                return backStack.Select(entry => entry.Key).ToList();
            }

            set
            {
                backStack.Clear();
                foreach (Uri source in value.Reverse())
                {
                    backStack.Push(new KeyValuePair<Uri, object>(source, null));
                }
            }
        }

        /// <summary>Creates the page whose XAML is at the URI's path and shows it.</summary>
        public bool Navigate(Uri source)
        {
            // Navigation completes inside this call here; on the phone, Navigate returns first and
            // the page arrives later.
            object page = Create(source);
            if (page == null)
            {
                if (NavigationFailed != null)
                {
                    NavigationFailed(this, new NavigationFailedEventArgs());
                }

                return false;
            }

            if (Content != null)
            {
                backStack.Push(new KeyValuePair<Uri, object>(CurrentSource, Content));
            }

            Show(source, page);
            return true;
        }

        public void GoBack()
        {
            KeyValuePair<Uri, object> previous = backStack.Pop();
            Show(previous.Key, previous.Value ?? Create(previous.Key));
        }

        private static object Create(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement xaml = XamlLoader.Open(app, source.OriginalString);
            return xaml == null ? null : Activator.CreateInstance(app.GetType(XamlLoader.ClassOf(xaml), true));
        }

        private void Show(Uri source, object page)
        {
            CurrentSource = source;
            Content = page;
            // Loaded is raised before Navigated here, whereas on the phone a page is navigated to
            // before it is loaded.
            Device.Raise(page, "Loaded", new RoutedEventArgs());
            if (Navigated != null)
            {
                Navigated(this, new NavigationEventArgs(page));
            }
        }
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class GestureEventArgs : EventArgs
    {
    }

    public class FlickGestureEventArgs : GestureEventArgs
    {
    }

    public class DragStartedGestureEventArgs : GestureEventArgs
    {
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
    }

    public class DragCompletedGestureEventArgs : GestureEventArgs
    {
    }

    public class PinchStartedGestureEventArgs : GestureEventArgs
    {
    }

    public class PinchGestureEventArgs : GestureEventArgs
    {
    }

    /// <summary>The gestures made on one element; the phone's touch input raises them.</summary>
    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;
        public event EventHandler<FlickGestureEventArgs> Flick;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
        public event EventHandler<PinchGestureEventArgs> PinchCompleted;
    }

    public static class GestureService
    {
        private static readonly DependencyProperty GestureListenerProperty =
            DependencyProperty.RegisterAttached("GestureListener", typeof(GestureListener), typeof(GestureService), null);

        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            GestureListener listener = (GestureListener)obj.GetValue(GestureListenerProperty);
            if (listener == null)
            {
                listener = new GestureListener();
                obj.SetValue(GestureListenerProperty, listener);
            }

            return listener;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    /// <summary>The app's lifetime; its State is kept by the phone while the app is tombstoned.</summary>
    public class PhoneApplicationService
    {
        /// <summary>
        /// This is static here, so entries outlive every instance and are never cleared; on the
        /// phone, State starts empty on each new launch.
        /// </summary>
        private static readonly Dictionary<string, object> state = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public IDictionary<string, object> State
        {
            get { return state; }
        }

        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceDetailTask
    {
        public void Show()
        {
            // This only writes a line; the real task opens the store's page of the app.
            Console.WriteLine("The store's page of the app was asked for.");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The store stand-in: the app is not bought.</summary>
    public class LicenseInformation
    {
        public bool IsTrial()
        {
            // This is always true here; on the phone it is false once the app is bought.
            return true;
        }
    }
}
