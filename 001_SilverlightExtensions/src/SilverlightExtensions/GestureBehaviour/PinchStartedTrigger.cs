/*
 * Trigger that runs its actions when the gesture listener reports the start of a pinch, handing on
 * the pinch-started arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class PinchStartedTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.PinchStarted += new System.EventHandler<Microsoft.Phone.Controls.PinchStartedGestureEventArgs>(listener_PinchStarted);
        }

        protected override void EndListen(Microsoft.Phone.Controls.GestureListener listener)
        {
            // Listen and EndListen must stay paired on the same event and method, or detaching
            // leaves the handler subscribed.
            listener.PinchStarted -= new System.EventHandler<Microsoft.Phone.Controls.PinchStartedGestureEventArgs>(listener_PinchStarted);
        }

        void listener_PinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
