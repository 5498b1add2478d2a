/*
 * Trigger that runs its actions when the gesture listener reports a flick, forwarding the flick
 * arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class FlickTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.Flick += new System.EventHandler<FlickGestureEventArgs>(listener_Flick);
        }

        protected override void EndListen(GestureListener listener)
        {
            // Mirrors Listen exactly, so the handler added there is taken off this listener.
            listener.Flick -= new System.EventHandler<FlickGestureEventArgs>(listener_Flick);
        }

        void listener_Flick(object sender, FlickGestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
