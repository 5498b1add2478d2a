/*
 * Converts every pixel in place from hue, saturation and value back to red, green and blue. It
 * expects hue in [0, 6), saturation in [0, 1], and value on the same scale as the output channels,
 * which is the layout RGBToHSVConverter writes.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.ColorSpace
{
    public class HSVToRGBConverter : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;
            int majorIndex, middleIndex, minorIndex;
            float h, s, v, f;
            float[] HSVConvertTable = new float[3];

            for (int i = 0; i < totalLength; ++i)
            {
                h = image[i].X;
                s = image[i].Y;
                v = image[i].Z;

                // With no saturation or no value the pixel is grey or black, so all three channels
                // become v.
                if (s == 0 || v == 0)
                {
                    image[i].X = image[i].Y = image[i].Z = v;
                    continue;
                }

                // The channel at majorIndex gets v, the one at minorIndex gets v * (1 - s), and
                // the remaining one gets a value in between. The three indices sum to 3, which
                // gives middleIndex.
                if (h <= 1 || h >= 5)
                    majorIndex = 0;
                else if (h <= 3)
                    majorIndex = 1;
                else
                    majorIndex = 2;

                if (h <= 2)
                    minorIndex = 2;
                else if (h <= 4)
                    minorIndex = 0;
                else
                    minorIndex = 1;

                // For h = 0.5, s = 0.5 and v = 200: major is 0, minor is 2, section 0 is even so f
                // = 1 - 0.5 = 0.5, and the result is (200, 150, 100).
                int section = (int)h;
                f = h - section;
                if (section % 2 == 0)
                    f = 1 - f;

                HSVConvertTable[majorIndex] = v;
                HSVConvertTable[minorIndex] = v * (1 - s);
                middleIndex = 3 - majorIndex - minorIndex;
                HSVConvertTable[middleIndex] = v * (1 - s * f);

                image[i].X = HSVConvertTable[0];
                image[i].Y = HSVConvertTable[1];
                image[i].Z = HSVConvertTable[2];
            }
        }
    }
}
