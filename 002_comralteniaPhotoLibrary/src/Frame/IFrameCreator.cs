/*
 * Takes a bitmap and an optional caption, and returns a new framed bitmap.
 */
using System.Windows.Media.Imaging;

namespace RalteNia.PhotoLibrary.Frame
{
    public interface IFrameCreator
    {
        WriteableBitmap CreateFrame(WriteableBitmap source, string description);
    }
}
