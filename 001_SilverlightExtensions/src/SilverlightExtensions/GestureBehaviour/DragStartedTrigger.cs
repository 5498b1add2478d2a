/*
 * Trigger that runs its actions when the gesture listener reports the start of a drag, handing on
 * the drag-started arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class DragStartedTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.DragStarted += new System.EventHandler<Microsoft.Phone.Controls.DragStartedGestureEventArgs>(listener_DragStarted);
        }

        protected override void EndListen(GestureListener listener)
        {
            // Removal uses a new delegate for the same method; its equal target and method cancel
            // the subscription that Listen made.
            listener.DragStarted -= new System.EventHandler<Microsoft.Phone.Controls.DragStartedGestureEventArgs>(listener_DragStarted);

        }

        void listener_DragStarted(object sender, DragStartedGestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
