/*
 * Reads and writes phone media-library pictures through the XNA MediaLibrary. PictureFileManager
 * lists every library picture as a PictureDescriptor paired with its thumbnail stream. It reloads
 * a full picture by matching name and date into a WriteableBitmap, and saves a bitmap back as a
 * JPEG under a given name. Each operation opens and disposes its own MediaLibrary, so no library
 * handle is shared between calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

using RalteNia.PhotoTouch.Model.State;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace RalteNia.PhotoTouch.Model
{
    /// <summary>
    /// Pairs a descriptor with the thumbnail stream returned by the library. Picture is fixed after
    /// construction, while ThumbnailStream can be replaced.
    /// </summary>
    public class PictureWithThumbnail
    {
        public PictureWithThumbnail(PictureDescriptor picture, Stream thumbnailStream)
        {
            Picture = picture;
            ThumbnailStream = thumbnailStream;
        }

        public PictureDescriptor Picture
        {
            get;
            private set;
        }

        public Stream ThumbnailStream
        {
            get;
            set;
        }
    }

    public class PictureFileManager
    {
        #region Constructors
        public PictureFileManager()
        {
            // Initialize Xna to get access to Media Library
            MediaPlayer.Queue.ToString();
            FrameworkDispatcher.Update();
        }
        #endregion

        #region Methods

        public WriteableBitmap LoadPicture(PictureDescriptor pictureDescriptor)
        {
            WriteableBitmap bitmap = null;

            using (MediaLibrary library = new MediaLibrary())
            {
                var pictures = library.Pictures;
                // Name and Date together identify the picture. The first match wins, and the
                // method returns null when nothing matches, for example after the picture was
                // deleted.
                var originalPicture = pictures.FirstOrDefault(
                    (picture) => (pictureDescriptor.Name == picture.Name && pictureDescriptor.Date == picture.Date));

                if (originalPicture != null)
                {
                    var originalImage = new System.Windows.Media.Imaging.BitmapImage();
                    using (Stream imageStream = originalPicture.GetImage())
                    {
                        // SetSource has to run inside the using block, because the stream is
                        // disposed right after it.
                        originalImage.SetSource(imageStream);
                    }

                    bitmap = new WriteableBitmap(originalImage);
                }
            }

            return bitmap;
        }

        public void SavePicture(WriteableBitmap picture, string pictureName)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes at the bitmap's own size, with orientation 0 and quality 100.
                picture.SaveJpeg(stream, picture.PixelWidth, picture.PixelHeight, 0, 100);
                // SaveJpeg leaves the position at the end, so rewinding lets the library read the
                // whole image.
                stream.Position = 0;

                using (MediaLibrary library = new MediaLibrary())
                {
                    library.SavePicture(pictureName, stream);
                }
            }
        }
        #endregion

        #region Properties

        public IList<PictureWithThumbnail> PictureWithThumbnailList
        {
            get
            {
                // Builds a new list on every get by walking the whole library. The thumbnail
                // streams are handed out open, and this getter never disposes them.
                IList<PictureWithThumbnail> pictures = new List<PictureWithThumbnail>();

                using (MediaLibrary library = new MediaLibrary())
                {
                    var pictureCollection = library.Pictures;

                    foreach (var picture in pictureCollection)
                    {
                        pictures.Add(new PictureWithThumbnail(new PictureDescriptor(picture.Name, picture.Date),
                            picture.GetThumbnail()));
                    }
                }

                return pictures;
            }
        }
        #endregion
    }
}
