/*
 * Trigger that runs its actions when the gesture listener reports a double tap, passing the event
 * arguments on.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class DoubleTapTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.DoubleTap += new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_DoubleTap);
        }

        protected override void EndListen(GestureListener listener)
        {
            // A new delegate on the same method and instance compares equal, so this removes the
            // handler that Listen added.
            listener.DoubleTap -= new System.EventHandler<Microsoft.Phone.Controls.GestureEventArgs>(listener_DoubleTap);
        }

        void listener_DoubleTap(object sender, GestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
