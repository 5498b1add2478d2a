// The stand-in phone's own parts, which the platform does inside itself: the XAML loader that takes the
// place of the code the phone's build generates from each .xaml file, the UI thread's dispatcher, the
// device that raises the system's and the hardware's events, and property paths as bindings read them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace PhoneStandIn
{
    /// <summary>
    /// Loads what the app needs of a XAML file: the objects under *.Resources (by x:Key) and under
    /// Application.ApplicationLifetimeObjects, with their attributes, property elements and event handlers,
    /// the root's DataContext binding, evaluated once, and its Interaction.Triggers. No visual tree is built.
    /// </summary>
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Regex BindingPattern = new Regex(@"^\{Binding\s*(?:Path=)?([\w.]*)\s*(?:,\s*Source=\{StaticResource\s+(\w+)\})?[^{}]*\}$");
        private static readonly Regex StaticResourcePattern = new Regex(@"^\{StaticResource\s+(\w+)\}$");

        /// <summary>The XAML at an app-relative path of the assembly, or null.</summary>
        internal static XElement Open(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        internal static string ClassOf(XElement xaml)
        {
            return (string)xaml.Attribute(X + "Class");
        }

        /// <summary>Loads the XAML whose x:Class is the component's type into the component.</summary>
        internal static void Load(object component, ResourceDictionary resources)
        {
            Assembly assembly = component.GetType().Assembly;
            XElement root = assembly.GetManifestResourceNames().Where(name => name.EndsWith(".xaml"))
                .Select(name => Open(assembly, name)).First(xaml => ClassOf(xaml) == component.GetType().FullName);

            foreach (XElement property in root.Elements())
            {
                if (property.Name.LocalName.EndsWith(".Resources"))
                {
                    foreach (XElement item in property.Elements())
                    {
                        resources[(string)item.Attribute(X + "Key")] = Create(item, component, resources);
                    }
                }
                else if (property.Name.LocalName == "Application.ApplicationLifetimeObjects")
                {
                    foreach (XElement item in property.Elements())
                    {
                        ((Application)component).ApplicationLifetimeObjects.Add(Create(item, component, resources));
                    }
                }
            }

            if (root.Attribute("DataContext") != null)
            {
                ((FrameworkElement)component).DataContext = Value(root.Attribute("DataContext").Value, typeof(object), component, resources);
            }

            foreach (XElement trigger in root.Elements().Where(e => e.Name.LocalName == "Interaction.Triggers").Elements())
            {
                Interaction.GetTriggers((DependencyObject)component).Add((TriggerBase)Create(trigger, component, resources));
            }
        }

        private static object Create(XElement element, object component, ResourceDictionary resources)
        {
            Type type = TypeOf(element.Name, component.GetType().Assembly);
            if (!element.HasElements && element.Value.Trim().Length > 0)
            {
                return Paths.Convert(element.Value.Trim(), type);
            }

            object item = Activator.CreateInstance(type);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
            {
                EventInfo eventInfo = type.GetEvent(attribute.Name.LocalName);
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(item, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, attribute.Value));
                }
                else
                {
                    PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                    property.SetValue(item, Value(attribute.Value, property.PropertyType, component, resources));
                }
            }

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    type.GetProperty(child.Name.LocalName.Split('.')[1]).SetValue(item, Create(child.Elements().First(), component, resources));
                }
                else
                {
                    ((TriggerBase)item).Actions.Add((TriggerAction)Create(child, component, resources));
                }
            }

            return item;
        }

        private static Type TypeOf(XName name, Assembly app)
        {
            string fullName = name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "") + "." + name.LocalName;
            return new[] { app }.Concat(app.GetReferencedAssemblies().Select(Assembly.Load))
                .Select(assembly => assembly.GetType(fullName)).FirstOrDefault(type => type != null) ?? Type.GetType(fullName, true);
        }

        private static object Value(string text, Type type, object component, ResourceDictionary resources)
        {
            Match binding = BindingPattern.Match(text);
            if (binding.Success)
            {
                object source = binding.Groups[2].Success ? Resource(binding.Groups[2].Value, resources) : ((FrameworkElement)component).DataContext;
                return Paths.Get(source, binding.Groups[1].Value);
            }

            Match resource = StaticResourcePattern.Match(text);
            return resource.Success ? Resource(resource.Groups[1].Value, resources) : Paths.Convert(text, type);
        }

        private static object Resource(string key, ResourceDictionary resources)
        {
            object value;
            return resources.TryGetValue(key, out value) ? value : Application.Current.Resources[key];
        }
    }

    /// <summary>Property paths such as Thumbnails[0].Data.PT2: properties and list indexes.</summary>
    public static class Paths
    {
        public static object Get(object source, string path)
        {
            foreach (Match step in Regex.Matches(path, @"\w+|\[(\d+)\]"))
            {
                source = step.Groups[1].Success
                    ? ((IList)source)[int.Parse(step.Groups[1].Value)]
                    : source.GetType().GetProperty(step.Value).GetValue(source);
            }

            return source;
        }

        public static void Set(object target, string path, string text)
        {
            int last = path.LastIndexOf('.');
            object owner = last < 0 ? target : Get(target, path.Substring(0, last));
            PropertyInfo property = owner.GetType().GetProperty(path.Substring(last + 1));
            if (property == null || property.GetSetMethod() == null)
            {
                throw new InvalidOperationException(path + " cannot be set.");
            }

            property.SetValue(owner, Convert(text, property.PropertyType));
        }

        /// <summary>A XAML attribute's or a person's text as a value of the type: a colour's name gives a brush.</summary>
        public static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            if (type == typeof(Brush))
            {
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            }

            return System.Convert.ChangeType(text, type == typeof(object) ? typeof(string) : type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The phone's hardware and system: the app's frame, and the events that they raise.</summary>
    public static class Device
    {
        public static PhoneApplicationFrame Frame { get; internal set; }

        /// <summary>Raises the named event of the source, as touch input, a key or the system does.</summary>
        public static void Raise(object source, string eventName, EventArgs e)
        {
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    Delegate handler = (Delegate)field.GetValue(source);
                    try
                    {
                        if (handler != null)
                        {
                            handler.DynamicInvoke(source, e);
                        }
                    }
                    catch (TargetInvocationException exception)
                    {
                        ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                    }

                    return;
                }
            }

            throw new ArgumentException(source.GetType().Name + " has no event " + eventName);
        }
    }

    /// <summary>
    /// The app's UI thread: runs what is posted to it one at a time, as the phone's dispatcher does, so that
    /// BackgroundWorker completions come back to it; it counts the background work still in flight.
    /// </summary>
    public class Dispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly object sync = new object();
        private readonly Thread thread;
        private int pending;
        private Exception failure;
        private Lifetime lifetime;

        public Dispatcher()
        {
            lifetime = new Lifetime(this);
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        public override void OperationStarted()
        {
            lock (sync)
            {
                pending++;
            }
        }

        public override void OperationCompleted()
        {
            lock (sync)
            {
                pending--;
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Runs the action on the UI thread and waits for it; what it throws is thrown here.</summary>
        public void Invoke(Action action)
        {
            if (Thread.CurrentThread == thread)
            {
                action();
                return;
            }

            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Post(state =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }

            if (error != null)
            {
                error.Throw();
            }

            ThrowFailure();
        }

        /// <summary>
        /// Ends the app's run, as tombstoning does: nothing that the app started before comes back to the UI thread.
        /// Called on the UI thread.
        /// </summary>
        public void EndRun()
        {
            lifetime.Ended = true;
            lifetime = new Lifetime(this);
            SetSynchronizationContext(lifetime);
        }

        /// <summary>Waits until nothing posted to the UI thread and no background work is left.</summary>
        public void WaitIdle()
        {
            lock (sync)
            {
                while (pending > 0)
                {
                    Monitor.Wait(sync);
                }
            }

            ThrowFailure();
        }

        private void Run()
        {
            SetSynchronizationContext(lifetime);
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                    Device.Raise(Application.Current, "UnhandledException", new ApplicationUnhandledExceptionEventArgs());
                }

                OperationCompleted();
            }
        }

        private void ThrowFailure()
        {
            Exception e = Interlocked.Exchange(ref failure, null);
            if (e != null)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
        }

        /// <summary>The UI thread's context for one run of the app: the app's background work comes back through it.</summary>
        private class Lifetime : SynchronizationContext
        {
            private readonly Dispatcher dispatcher;

            public Lifetime(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public bool Ended { get; set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                dispatcher.Post(s =>
                {
                    if (!Ended)
                    {
                        d(s);
                    }
                }, state);
            }

            public override void OperationStarted()
            {
                dispatcher.OperationStarted();
            }

            public override void OperationCompleted()
            {
                dispatcher.OperationCompleted();
            }
        }
    }
}
