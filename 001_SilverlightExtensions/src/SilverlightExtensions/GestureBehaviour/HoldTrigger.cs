/*
 * Trigger that runs its actions when the gesture listener reports a touch-and-hold, forwarding the
 * event arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class HoldTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.Hold += new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_Hold);
        }

        protected override void EndListen(Microsoft.Phone.Controls.GestureListener listener)
        {
            // This must name the same method as Listen; delegate equality then removes the earlier
            // subscription.
            listener.Hold -= new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_Hold);
        }

        void listener_Hold(object sender, GestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
