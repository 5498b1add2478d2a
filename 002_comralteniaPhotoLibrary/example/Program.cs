/*
 * Reads the JPEG named by the first argument, runs it through a fixed chain of transformations and
 * saves the framed result as a JPEG under the second. The pixels are copied into one FloatColor
 * array, one entry per pixel, and each transformation changes that array in place. Their order
 * therefore matters: the HSV steps run between the RGB-to-HSV and HSV-to-RGB conversions, and the
 * array is copied back into the same bitmap only after the last step. A frame built from white and
 * black, with the optional third argument as its text, is then drawn around the image.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalteNia.PhotoLibrary.Color;
using RalteNia.PhotoLibrary.Frame;
using RalteNia.PhotoLibrary.Image;
using RalteNia.PhotoLibrary.Transformation;
using RalteNia.PhotoLibrary.Transformation.ColorSpace;
using RalteNia.PhotoLibrary.Transformation.Histogram;
using RalteNia.PhotoLibrary.Transformation.Noise;
using RalteNia.PhotoLibrary.Transformation.Saturation;

namespace RalteNia.PhotoLibrary.Example
{
    /// <summary>Enhances IN.jpg, frames it with the description and saves OUT.jpg.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: IN.jpg OUT.jpg [DESCRIPTION]");
                return;
            }

            BitmapImage input = new BitmapImage();
            using (Stream stream = File.OpenRead(args[0]))
            {
                input.SetSource(stream);
            }

            WriteableBitmap image = new WriteableBitmap(input);
            FloatColor[] matrix = new FloatColor[image.Pixels.Length];
            IDataTypeConverter converter = new DataTypeConverter();
            converter.ConvertImageToRGBMatrix(image, matrix);
            ITransformation[] transformations =
            {
                new GaussianDenoise(),
                new RGBToHSVConverter(),
                new HSVHistogramStretch(),
                new SaturationIncrease(SaturationIncrease.IncreaseRatioStandard),
                new HSVToRGBConverter()
            };
            foreach (ITransformation transformation in transformations)
            {
                transformation.Transform(matrix, image.PixelWidth, image.PixelHeight);
            }

            converter.ConvertRGBMatrixToImage(matrix, image);
            // With no third argument, null is passed as the description.
            WriteableBitmap framed = new SimpleFrameCreator(Colors.White, Colors.Black).CreateFrame(image, args.Length > 2 ? args[2] : null);
            using (Stream stream = File.Create(args[1]))
            {
                // The 0 is SaveJpeg's orientation argument, and 95 is the JPEG quality out of 100.
                framed.SaveJpeg(stream, framed.PixelWidth, framed.PixelHeight, 0, 95);
            }

            Console.WriteLine("Saved " + args[1] + ": " + framed.PixelWidth + "x" + framed.PixelHeight);
        }
    }
}
