/*
 * Copies pixels between a WriteableBitmap and a caller-allocated FloatColor array through the ARGB
 * property, one element per pixel in bitmap order.
 */
using System.Windows.Media.Imaging;

using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Image
{
    public class DataTypeConverter : IDataTypeConverter
    {
        public void ConvertImageToRGBMatrix(WriteableBitmap image, FloatColor[] matrix)
        {
            // The bitmap's pixel count bounds both loops, so the array needs at least that many
            // elements.
            for (int i = 0; i < image.Pixels.Length; ++i)
            {
                matrix[i].ARGB = image.Pixels[i];
            }
        }

        public void ConvertRGBMatrixToImage(FloatColor[] matrix, WriteableBitmap image)
        {
            for (int i = 0; i < image.Pixels.Length; ++i)
            {
                image.Pixels[i] = matrix[i].ARGB;
            }
        }
    }
}
