// Stand-in for Microsoft.Xna.Framework and its Media namespace on Windows Phone 7.1: the media library
// is the folder that the environment variable MEDIA_LIBRARY names, its pictures are the folder's .jpg files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        /// <summary>
        /// This is empty here; XNA's Update dispatches the framework's pending events.
        /// </summary>
        public static void Update()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaQueue
    {
    }

    public static class MediaPlayer
    {
        private static readonly MediaQueue queue = new MediaQueue();

        public static MediaQueue Queue
        {
            get { return queue; }
        }
    }

    public class Picture
    {
        private readonly string path;

        internal Picture(string path)
        {
            this.path = path;
        }

        public string Name
        {
            get { return Path.GetFileName(path); }
        }

        public DateTime Date
        {
            get { return File.GetLastWriteTime(path); }
        }

        public Stream GetImage()
        {
            return new MemoryStream(File.ReadAllBytes(path));
        }

        public Stream GetThumbnail()
        {
            // This returns the full image; the real GetThumbnail gives a small thumbnail.
            return GetImage();
        }
    }

    public class MediaLibrary : IDisposable
    {
        private readonly string folder;

        public MediaLibrary()
        {
            folder = Environment.GetEnvironmentVariable("MEDIA_LIBRARY");
            if (string.IsNullOrEmpty(folder))
            {
                throw new InvalidOperationException("Set MEDIA_LIBRARY to the folder that holds the phone's pictures.");
            }
        }

        public IEnumerable<Picture> Pictures
        {
            get { return Directory.GetFiles(folder, "*.jpg").OrderBy(file => file).Select(file => new Picture(file)).ToList(); }
        }

        public Picture SavePicture(string name, Stream source)
        {
            string path = Path.Combine(folder, name);
            using (FileStream file = File.Create(path))
            {
                source.CopyTo(file);
            }

            return new Picture(path);
        }

        public void Dispose()
        {
        }
    }
}
