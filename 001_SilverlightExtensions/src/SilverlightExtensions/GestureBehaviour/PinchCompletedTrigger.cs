/*
 * Trigger that runs its actions when a pinch gesture ends, passing on the pinch arguments from the
 * gesture listener.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class PinchCompletedTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.PinchCompleted += new System.EventHandler<PinchGestureEventArgs>(listener_PinchCompleted);
        }

        protected override void EndListen(GestureListener listener)
        {
            // Removes the handler that Listen attached, matched by its instance and method.
            listener.PinchCompleted -= new System.EventHandler<PinchGestureEventArgs>(listener_PinchCompleted);
        }

        void listener_PinchCompleted(object sender, PinchGestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
