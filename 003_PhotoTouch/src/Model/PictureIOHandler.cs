/*
 * Connects ProcessingPictureData to PictureFileManager. It loads the bitmap named by the
 * descriptor into the data object and saves it back under a new, dated name.
 */
using System;
using System.IO;

namespace RalteNia.PhotoTouch.Model
{
    public class PictureIOHandler
    {
        #region Properties

        private PictureFileManager ImageFileManager
        {
            get;
            set;
        }
        #endregion

        #region Constructors
        
        public PictureIOHandler(PictureFileManager imageFileManager)
        {
            ImageFileManager = imageFileManager;
        }
        #endregion

        #region Methods

        public void LoadImage(ProcessingPictureData imageData)
        {
            imageData.Image = ImageFileManager.LoadPicture(imageData.PictureDescriptor);
            // A missing picture is reported through the flag rather than an exception, and Image
            // stays null.
            if (imageData.Image == null)
            {
                imageData.PictureNotFound = true;
                return;
            }
        }

        public void SaveImage(ProcessingPictureData imageData)
        {
            // For example, "beach.jpg" becomes "beach_TOUCHED_" plus the yyyyMMdd date plus
            // ".jpg", the pattern PictureNameToBrushConverter recognizes. The old extension is
            // dropped.
            var fileNameSuffix = "_TOUCHED_" + DateTime.Now.ToString("yyyyMMdd") + ".jpg";
            var fileName = Path.GetFileNameWithoutExtension(imageData.PictureDescriptor.Name) + fileNameSuffix;
            ImageFileManager.SavePicture(imageData.Image, fileName);
        }
        #endregion
    }
}
