/*
 * Equalises only the value channel Z of an HSV image in place, mapping each 0-255 bin through the
 * cumulative histogram so that the first occupied bin becomes 0 and the top becomes 255.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Histogram
{
    public class HSVHistogramEqualize : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;

            int[] histogram = new int[256];
            float[] cumulatedHistogram = new float[256];
            int firstNonZero = -1;
            float[] valueConvertTable = new float[256];

            // Z is truncated to an integer bin, so it must lie in [0, 256).
            for(int i = 0; i < totalLength; ++i)
                ++histogram[(int)image[i].Z];

            int acc = 0;
            for (int i = 0; i < 256; ++i)
            {
                acc += histogram[i];
                cumulatedHistogram[i] = acc;

                if(acc > 0 && firstNonZero < 0)
                    firstNonZero = i;
            }

            for (int i = 0; i < 256; ++i)
            {
                // If every pixel falls in the first occupied bin, the table is the identity.
                // Otherwise, with 100 pixels (10 at 50 and 90 at 200), 50 maps to 0 and 200 maps
                // to 255 * 90 / 90 = 255.
                if (totalLength == cumulatedHistogram[firstNonZero])
                    valueConvertTable[i] = i;
                else
                    valueConvertTable[i] = (255 * (cumulatedHistogram[i] - cumulatedHistogram[firstNonZero])) / (totalLength - cumulatedHistogram[firstNonZero]);
            }

            for (int i = 0; i < totalLength; ++i)
                image[i].Z = valueConvertTable[(int)image[i].Z];
        }
    }
}
