/*
 * Replaces each pixel's red, green and blue in place with hue in [0, 6), saturation in [0, 1], and
 * value equal to the largest channel on the input's scale. This is the form that
 * HSVToRGBConverter, the HSV histogram transforms and SaturationIncrease read.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.ColorSpace
{
    public class RGBToHSVConverter : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;
            float h, s, v, chroma;
            int majorIndex, minorIndex;

            float[] RGBConvertTable = new float[3];

            for (int i = 0; i < totalLength; ++i)
            {
                RGBConvertTable[0] = image[i].X;
                RGBConvertTable[1] = image[i].Y;
                RGBConvertTable[2] = image[i].Z;

                // These comparisons find the indices of the largest and smallest channels; on a
                // tie for the largest, the lower index wins.
                if (RGBConvertTable[0] >= RGBConvertTable[1])
                {
                    majorIndex = RGBConvertTable[0] >= RGBConvertTable[2] ? 0 : 2;
                    minorIndex = RGBConvertTable[1] <= RGBConvertTable[2] ? 1 : 2;
                }
                else
                {
                    majorIndex = RGBConvertTable[1] >= RGBConvertTable[2] ? 1 : 2;
                    minorIndex = RGBConvertTable[0] <= RGBConvertTable[2] ? 0 : 2;
                }

                // Black gives all zeros. A grey with zero chroma keeps its value, but its hue and
                // saturation are 0.
                if (RGBConvertTable[majorIndex] == 0)
                    h = s = v = 0;
                else
                {
                    v = RGBConvertTable[majorIndex];
                    chroma = v - RGBConvertTable[minorIndex];
                    if (chroma > 0)
                    {
                        // For (200, 150, 100): major is 0, chroma is 100, and h = (150 - 100) /
                        // 100 + 0 = 0.5, with s = 0.5 and v = 200. Adding 6 before the modulo
                        // wraps a negative sector offset, so -0.5 becomes 5.5.
                        h = (RGBConvertTable[(majorIndex + 1) % 3] - RGBConvertTable[(majorIndex + 2) % 3]) / chroma + 2 * majorIndex;
                        h = (h + 6) % 6;
                        s = chroma / v;
                    }
                    else
                        h = s = 0;
                }

                image[i].X = h;
                image[i].Y = s;
                image[i].Z = v;
            }
        }
    }
}
