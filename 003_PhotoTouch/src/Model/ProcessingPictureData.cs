/*
 * Holds one picture while it is loaded and saved. The descriptor is fixed at construction,
 * PictureIOHandler.LoadImage fills Image, and PictureNotFound is set when that lookup finds
 * nothing.
 */
using RalteNia.PhotoTouch.Model.State;

using System.Windows.Media.Imaging;

namespace RalteNia.PhotoTouch.Model
{
    public class ProcessingPictureData
    {
        #region Constructors

        public ProcessingPictureData(PictureDescriptor pictureDescriptor)
        {
            PictureDescriptor = pictureDescriptor;
        }
        #endregion

        #region Properties

        public PictureDescriptor PictureDescriptor
        {
            get;
            private set;
        }

        public bool PictureNotFound
        {
            get;
            set;
        }

        public WriteableBitmap Image
        {
            get;
            set;
        }
        #endregion
    }
}
