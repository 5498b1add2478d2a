// The console phone: starts PhotoTouch as the phone does and takes a person's actions on its current page,
// one line an action, on the app's UI thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RalteNia.PhotoTouch.Text;

namespace PhoneStandIn
{
    public class ConsolePhone
    {
        private readonly Func<Application> createApp;
        private readonly TextWriter output;
        private Uri tombstonedPage;
        private IEnumerable<Uri> tombstonedBackStack;

        public ConsolePhone(Func<Application> createApp, TextWriter output)
        {
            this.createApp = createApp;
            this.output = output;
            Dispatcher = new Dispatcher();
        }

        public Dispatcher Dispatcher { get; private set; }

        public bool Running { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)Device.Frame.Content; }
        }

        /// <summary>Creates the app, raises Launching and shows the start page that the app's manifest names.</summary>
        public void Start()
        {
            Dispatcher.Invoke(() =>
            {
                Application app = Create();
                PhoneApplicationService.Current.State.Clear();
                Device.Raise(PhoneApplicationService.Current, "Launching", new LaunchingEventArgs());
                XElement manifest = XElement.Load(app.GetType().Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"));
                Device.Frame.Navigate(new Uri("/" + manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value, UriKind.Relative));
            });
        }

        /// <summary>Takes one action of a person; false once the app has closed.</summary>
        public bool Do(string line)
        {
            if (line.Trim() == "wait")
            {
                Dispatcher.WaitIdle();
            }
            else
            {
                Dispatcher.Invoke(() => Act(line.Trim()));
                if (line.Trim() == "deactivate")
                {
                    // The tombstoned app's background work in flight ends before the phone goes on.
                    Dispatcher.WaitIdle();
                }
            }

            return Running;
        }

        /// <summary>The person leaves the app: Closing.</summary>
        public void Close()
        {
            Dispatcher.Invoke(CloseApp);
        }

        private Application Create()
        {
            Application app = createApp();
            Device.Frame.Navigated += (sender, e) => output.WriteLine("-> " + e.Content.GetType().Name);
            Running = true;
            return app;
        }

        private void Act(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            if (tombstonedPage != null && line != "activate")
            {
                output.WriteLine("The app is tombstoned: activate it first.");
            }
            else if (line == "show")
            {
                foreach (Tuple<string, object> view in Views())
                {
                    Print(view.Item1, view.Item2, "");
                }
            }
            else if (line == "strings")
            {
                object strings = ((LocalizableStringsProvider)Application.Current.Resources["LocalizableStringsProvider"]).LocalizableStrings;
                foreach (PropertyInfo property in strings.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
                {
                    output.WriteLine(property.Name + " = " + property.GetValue(null));
                }
            }
            else if (line == "back")
            {
                CancelEventArgs args = new CancelEventArgs();
                Device.Raise(Page, "BackKeyPress", args);
                if (args.Cancel)
                {
                    return;
                }

                if (Device.Frame.CanGoBack)
                {
                    Device.Frame.GoBack();
                }
                else
                {
                    CloseApp();
                }
            }
            else if (line == "lock" || line == "unlock")
            {
                Device.Raise(Device.Frame, line == "lock" ? "Obscured" : "Unobscured", line == "lock" ? new ObscuredEventArgs() : EventArgs.Empty);
            }
            else if (line == "deactivate")
            {
                Device.Raise(PhoneApplicationService.Current, "Deactivated", new DeactivatedEventArgs());
                tombstonedPage = Device.Frame.CurrentSource;
                tombstonedBackStack = Device.Frame.BackStack;
                // On the phone, tombstoning ends the app's process, so callbacks of work it
                // started and a UI culture it set are lost with it. This console phone keeps
                // running in one process, so EndRun drops those callbacks and the next line puts
                // the culture back by hand before activate creates a new app.
                Dispatcher.EndRun();
                CultureInfo.CurrentUICulture = CultureInfo.InstalledUICulture;
                output.WriteLine("(tombstoned)");
            }
            else if (line == "activate")
            {
                Uri page = tombstonedPage;
                tombstonedPage = null;
                Create();
                Device.Raise(PhoneApplicationService.Current, "Activated", new ActivatedEventArgs());
                Device.Frame.BackStack = tombstonedBackStack;
                Device.Frame.Navigate(page);
            }
            else if (line.Contains('='))
            {
                string path = line.Substring(0, line.IndexOf('=')).Trim();
                Paths.Set(ViewModelWith(Regex.Match(path, @"^\w+").Value), path, line.Substring(line.IndexOf('=') + 1).Trim());
            }
            else if (line.Length > 0)
            {
                object viewModel = ViewModelWith(words[0]);
                ICommand command = viewModel == null ? null : viewModel.GetType().GetProperty(words[0]).GetValue(viewModel) as ICommand;
                if (command == null)
                {
                    output.WriteLine("No command " + words[0] + " on this page.");
                    return;
                }

                command.Execute(words.Length > 1 ? words[1] : null);
            }
        }

        private void CloseApp()
        {
            if (Running)
            {
                Device.Raise(PhoneApplicationService.Current, "Closing", new ClosingEventArgs());
                Running = false;
                output.WriteLine("(closed)");
            }
        }

        /// <summary>The current page and the controls its XAML created, each with its view model.</summary>
        private IEnumerable<Tuple<string, object>> Views()
        {
            yield return Tuple.Create(Page.GetType().Name, Page.DataContext);
            foreach (object resource in Page.Resources.Values)
            {
                foreach (PropertyInfo property in resource.GetType().GetProperties().Where(p => typeof(UserControl).IsAssignableFrom(p.PropertyType)))
                {
                    UserControl control = (UserControl)property.GetValue(resource);
                    if (control != null)
                    {
                        yield return Tuple.Create(control.GetType().Name, control.DataContext);
                    }
                }
            }
        }

        private object ViewModelWith(string property)
        {
            return Views().Select(view => view.Item2).FirstOrDefault(model => model != null && model.GetType().GetProperty(property) != null);
        }

        private void Print(string name, object value, string indent)
        {
            IList list = value as IList;
            if (value is ICommand)
            {
                output.WriteLine(indent + name + " (command)");
            }
            else if (list != null)
            {
                output.WriteLine(indent + name + ": " + list.Count + " items");
                for (int i = 0; i < list.Count; i++)
                {
                    Print("[" + i + "]", list[i], indent + "  ");
                }
            }
            else if (value != null && value.GetType().Namespace.StartsWith("RalteNia") && indent.Length < 16)
            {
                output.WriteLine(indent + name + ": " + value.GetType().Name);
                foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    try
                    {
                        Print(property.Name, property.GetValue(value), indent + "  ");
                    }
                    catch (TargetInvocationException e)
                    {
                        output.WriteLine(indent + "  " + property.Name + ": " + e.InnerException.GetType().Name);
                    }
                }
            }
            else
            {
                output.WriteLine(indent + name + " = " + value);
            }
        }
    }
}
