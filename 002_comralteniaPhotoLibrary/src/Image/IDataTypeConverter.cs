/*
 * Moves pixel data between a bitmap and a FloatColor array in either direction, writing into a
 * target the caller supplies.
 */
using System.Windows.Media.Imaging;

namespace RalteNia.PhotoLibrary.Image
{
    public interface IDataTypeConverter
    {
        void ConvertImageToRGBMatrix(WriteableBitmap image, RalteNia.PhotoLibrary.Color.FloatColor[] matrix);
        void ConvertRGBMatrixToImage(RalteNia.PhotoLibrary.Color.FloatColor[] matrix, WriteableBitmap image);
    }
}
