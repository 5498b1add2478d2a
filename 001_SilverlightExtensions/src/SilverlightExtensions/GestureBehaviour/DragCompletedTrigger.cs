/*
 * Trigger that runs its actions when a drag gesture ends, handing on the drag-completed arguments
 * from the gesture listener.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class DragCompletedTrigger : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.DragCompleted += new System.EventHandler<Microsoft.Phone.Controls.DragCompletedGestureEventArgs>(listener_DragCompleted);
        }

        protected override void EndListen(GestureListener listener)
        {
            // Unsubscribing with a fresh delegate works because delegates on the same instance and
            // method compare equal.
            listener.DragCompleted -= new System.EventHandler<Microsoft.Phone.Controls.DragCompletedGestureEventArgs>(listener_DragCompleted);

        }

        void listener_DragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            Invoke(e);
        }
    }
}
