// Stand-in for System.Windows.Interactivity (Expression Blend SDK for Silverlight): behaviours, triggers
// and their actions, each attached to one object and detached from it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>What is attached to one object at a time: behaviours and triggers.</summary>
    public abstract class AttachedObject : DependencyObject
    {
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaching again silently replaces the associated object, whereas Blend throws
        /// InvalidOperationException when the behaviour or trigger is already attached to another
        /// object.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : AttachedObject where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            // A wrong object type fails only here, as an InvalidCastException on first use,
            // whereas Blend's Behavior rejects it in Attach.
            get { return (T)base.AssociatedObject; }
        }
    }

    public abstract class TriggerAction : DependencyObject
    {
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerBase : AttachedObject
    {
        protected TriggerBase()
        {
            Actions = new List<TriggerAction>();
        }

        public List<TriggerAction> Actions { get; private set; }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }
    }

    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>The triggers of one object: adding one attaches it to the object, removing it detaches it.</summary>
    public class TriggerCollection : Collection<TriggerBase>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("Triggers", typeof(TriggerCollection), typeof(Interaction), null);

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }

    /// <summary>Invokes its actions with the event's args when the object raises the event named EventName.</summary>
    public class EventTrigger : TriggerBase<DependencyObject>
    {
        private Delegate handler;

        /// <summary>
        /// EventName starts as null here, so attaching without setting it makes GetEvent throw;
        /// Blend's EventTrigger defaults it to Loaded.
        /// </summary>
        public string EventName { get; set; }

        protected override void OnAttached()
        {
            EventInfo eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance));
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.GetType().GetEvent(EventName).RemoveEventHandler(AssociatedObject, handler);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
