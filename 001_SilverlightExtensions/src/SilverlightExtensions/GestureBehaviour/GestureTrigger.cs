using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    /// <summary>
    /// A trigger that listens to one gesture of its element's GestureListener and invokes its actions with the gesture's args.
    /// </summary>
    public abstract class GestureTrigger : TriggerBase<FrameworkElement>
    {
        protected override void OnAttached()
        {
            // base.OnAttached runs first so AssociatedObject is set before its listener is
            // fetched.
            base.OnAttached();
            Listen(GestureService.GetGestureListener(AssociatedObject));
        }

        protected override void OnDetaching()
        {
            // Unhooks before base.OnDetaching, while AssociatedObject still refers to the element.
            EndListen(GestureService.GetGestureListener(AssociatedObject));
            base.OnDetaching();
        }

        protected abstract void Listen(GestureListener listener);

        protected abstract void EndListen(GestureListener listener);

        protected void Invoke(EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
