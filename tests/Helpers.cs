/*
 * Provides shared test helpers. Pictures builds bitmaps pixel by pixel, writes them as JPEG files
 * into a new temporary folder, and compares pixels channel by channel. Phones points the app at
 * such a folder through the MEDIA_LIBRARY environment variable and starts it in a ConsolePhone.
 * Parallel runs are turned off for the assembly because the environment variable, the isolated
 * store, Application.Current and Console.In are all process-wide.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media.Imaging;
using PhoneStandIn;
using RalteNia.PhotoTouch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoTouch.Tests
{
    /// <summary>Pictures made for the tests, and a media library folder of them.</summary>
    public static class Pictures
    {
        public static WriteableBitmap Make(int width, int height, Func<int, int, int> rgb)
        {
            WriteableBitmap bitmap = new WriteableBitmap(width, height);
            for (int i = 0; i < bitmap.Pixels.Length; i++)
            {
                // Pixels are stored row by row, so index i is at x = i % width and y = i / width.
                // The rgb result is ORed with an opaque alpha byte, so rgb should leave the top
                // byte clear.
                bitmap.Pixels[i] = unchecked((int)0xFF000000) | rgb(i % width, i / width);
            }

            return bitmap;
        }

        public static WriteableBitmap Load(string path)
        {
            BitmapImage image = new BitmapImage();
            using (Stream stream = File.OpenRead(path))
            {
                image.SetSource(stream);
            }

            return new WriteableBitmap(image);
        }

        /// <summary>A new folder with the pictures saved as pic0.jpg, pic1.jpg, ...</summary>
        public static string Library(params WriteableBitmap[] pictures)
        {
            // A GUID in the folder name gives every call its own library, so tests never see each
            // other's pictures.
            string folder = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < pictures.Length; i++)
            {
                using (Stream stream = File.Create(Path.Combine(folder, "pic" + i + ".jpg")))
                {
                    // The pictures are saved at quality 100, but JPEG is still lossy, which is why
                    // pixel checks use Near with a tolerance.
                    pictures[i].SaveJpeg(stream, pictures[i].PixelWidth, pictures[i].PixelHeight, 0, 100);
                }
            }

            return folder;
        }

        public static int Channel(int pixel, int shift)
        {
            return (pixel >> shift) & 0xFF;
        }

        /// <summary>Whether two pixels differ by at most the tolerance in each of R, G and B.</summary>
        public static bool Near(int expected, int actual, int tolerance)
        {
            // Shifts 0, 8 and 16 pick blue, green and red, and alpha is never compared. For
            // example, 0xC08020 and 0xC38020 differ by 3 in red, which is within a tolerance of 4.
            for (int shift = 0; shift < 24; shift += 8)
            {
                if (Math.Abs(Channel(expected, shift) - Channel(actual, shift)) > tolerance)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>PhotoTouch started by the console phone on a media library folder.</summary>
    public static class Phones
    {
        public static ConsolePhone Start(string library, bool freshInstall)
        {
            Environment.SetEnvironmentVariable("MEDIA_LIBRARY", library);
            if (freshInstall)
            {
                // Removing the user store deletes every saved setting and state, which makes the
                // start behave like a fresh install.
                IsolatedStorageFile.GetUserStoreForApplication().Remove();
            }

            // The factory lets the phone create the App itself, and the phone's own output is
            // discarded into TextWriter.Null.
            ConsolePhone phone = new ConsolePhone(() => new App(), TextWriter.Null);
            phone.Start();
            return phone;
        }

        public static App App
        {
            get { return (App)Application.Current; }
        }

        /// <summary>Runs the actions with the lines a message box will read.</summary>
        public static void Answering(string answers, Action actions)
        {
            TextReader input = Console.In;
            // Console.In is swapped for a reader over the answers and is restored in finally, even
            // when the actions throw.
            Console.SetIn(new StringReader(answers));
            try
            {
                actions();
            }
            finally
            {
                Console.SetIn(input);
            }
        }
    }
}
