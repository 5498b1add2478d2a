/*
 * Behaviour that places the triggers held in its list into the attached element's trigger
 * collection and takes the same instances out again when it detaches.
 */
using System.Collections.Generic;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows;

namespace RalteNia.SilverlightExtensions.GestureBehaviour
{
    public class DragAndDropBehavior : GestureBehavior
    {
        List<GestureTrigger> _triggers = new List<GestureTrigger>();

        public DragAndDropBehavior()
        {
            
        }

        protected override void OnAttached()
        {
            // The trigger instances added here are the ones removed in OnDetaching, which runs
            // while AssociatedObject still refers to the element.
            var triggers = Interaction.GetTriggers(this.AssociatedObject);
            foreach (var trigger in this._triggers)
            {
                triggers.Add(trigger);
            }
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            var triggers = Interaction.GetTriggers(this.AssociatedObject);
            foreach (var trigger in this._triggers)
            {
                triggers.Remove(trigger);
            }
            base.OnDetaching();
        }


    }
}
