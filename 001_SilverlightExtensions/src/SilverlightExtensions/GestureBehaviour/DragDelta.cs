/*
 * Trigger that runs its actions on each drag movement the gesture listener reports, passing along
 * the drag-delta arguments.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class DragDelta : GestureTrigger
    {
        protected override void Listen(GestureListener listener)
        {
            listener.DragDelta += new System.EventHandler<Microsoft.Phone.Controls.DragDeltaGestureEventArgs>(listener_DragDelta);
        }

        protected override void EndListen(Microsoft.Phone.Controls.GestureListener listener)
        {
            listener.DragDelta -= new System.EventHandler<Microsoft.Phone.Controls.DragDeltaGestureEventArgs>(listener_DragDelta);
        }

        void listener_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            // Invoke runs for every DragDelta event, so the actions run as often as the listener
            // raises it during one drag.
            Invoke(e);
        }

    }
}
