using System;
using System.IO;

namespace RalteNia.PhotoTouch.Model
{
    public class PictureIOHandler
    {
        #region Properties

        private string FileNameSuffix
        {
            get;
            set;
        }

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
            if (imageData.Image == null)
            {
                imageData.PictureNotFound = true;
                return;
            }
        }

        public void SaveImage(ProcessingPictureData imageData)
        {
            FileNameSuffix = "_TOUCHED_" + DateTime.Now.ToString("yyyyMMdd") + ".jpg";
            var fileName = Path.GetFileNameWithoutExtension(imageData.PictureDescriptor.Name) + FileNameSuffix;
            ImageFileManager.SavePicture(imageData.Image, fileName);
        }
        #endregion
    }
}
