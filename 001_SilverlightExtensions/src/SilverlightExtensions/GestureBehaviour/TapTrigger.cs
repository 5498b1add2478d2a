/*
 * Trigger that runs its actions on a single tap reported by the gesture listener, forwarding the
 * tap arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class TapTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.Tap += new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_Tap);
        }

        protected override void EndListen(GestureListener listener)
        {
            // Equal delegates on this instance and method let this line undo the subscription made
            // in Listen.
            listener.Tap -= new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_Tap);
        }

        void listener_Tap(object sender, GestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
