/*
 * Shared list of pictures still waiting to be processed, with events that let view models react to
 * changes. SetToProcess replaces the contents and raises PicturesToProcessSet, and RemoveProcessed
 * drops one entry and raises PictureProcessed. The two flags are plain storage with no logic here.
 */
using System;
using System.Collections.Generic;

namespace RalteNia.PhotoTouch.Model.State
{
    public class ProcessingState
    {
        #region Events

        public event EventHandler PictureProcessed;

        public event EventHandler PicturesToProcessSet;
        #endregion
        
        #region Properties

        public IList<PictureDescriptor> PictureDescriptors
        {
            get;
            set;
        }

        public bool ProcessingStarted
        {
            get;
            set;
        }

        public bool ProcessingPaused
        {
            get;
            set;
        }
        #endregion

        #region Constructors

        public ProcessingState()
        {
            PictureDescriptors = new List<PictureDescriptor>();
        }
        #endregion

        #region Methods

        public void SetToProcess(IList<PictureDescriptor> pictures)
        {
            // Refills the existing list instead of assigning a new one, so anyone holding the list
            // keeps seeing current contents. The event fires even when the input is empty.
            PictureDescriptors.Clear();
            foreach (var picture in pictures)
            {
                PictureDescriptors.Add(picture);
            }

            if (PicturesToProcessSet != null)
            {
                PicturesToProcessSet(this, EventArgs.Empty);
            }
        }

        public void RemoveProcessed(PictureDescriptor pictureDescriptor)
        {
            // Uses the list's equality test. An entry that is not present is ignored and raises no
            // event, and with duplicates only the first match is removed.
            if (PictureDescriptors.Contains(pictureDescriptor))
            {
                PictureDescriptors.Remove(pictureDescriptor);

                // Handlers run synchronously before RemoveProcessed returns, so subscribers
                // already see the shortened list.
                if (PictureProcessed != null)
                {
                    PictureProcessed(this, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
