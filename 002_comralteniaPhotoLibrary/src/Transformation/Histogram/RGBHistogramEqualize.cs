/*
 * Equalises the X, Y and Z channels each on its own cumulative histogram, in place. All three
 * tables are built before any pixel is rewritten. Because the channels are remapped independently,
 * the ratio between them can change.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Histogram
{
    public class RGBHistogramEqualize : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;

            int[][] histogram = { new int[256], new int[256], new int[256] };
            float[][] cumulatedHistogram = { new float[256], new float[256], new float[256] };
            int[] firstNonZero = { -1, -1, -1 };
            float[][] valueConvertTable = { new float[256], new float[256], new float[256] };

            // One pass fills all three histograms; every channel value must lie in [0, 256) to
            // index its bin.
            for (int i = 0; i < totalLength; ++i)
            {
                ++histogram[0][(int)image[i].X];
                ++histogram[1][(int)image[i].Y];
                ++histogram[2][(int)image[i].Z];
            }

            for (int componentIndex = 0; componentIndex < 3; ++componentIndex)
            {

                int acc = 0;
                for (int i = 0; i < 256; ++i)
                {
                    acc += histogram[componentIndex][i];
                    cumulatedHistogram[componentIndex][i] = acc;

                    // firstNonZero is tracked per channel, so each channel's darkest occupied bin
                    // maps to 0 on its own.
                    if (acc > 0 && firstNonZero[componentIndex] < 0)
                        firstNonZero[componentIndex] = i;
                }

                for (int i = 0; i < 256; ++i)
                {
                    // A channel whose pixels all share one bin keeps its values. Otherwise, for
                    // example, with 100 pixels where X has 10 at 50 and 90 at 200, 50 maps to 0
                    // and 200 maps to 255.
                    if (totalLength == cumulatedHistogram[componentIndex][firstNonZero[componentIndex]])
                        valueConvertTable[componentIndex][i] = i;
                    else
                        valueConvertTable[componentIndex][i] = (255 * (cumulatedHistogram[componentIndex][i] - cumulatedHistogram[componentIndex][firstNonZero[componentIndex]])) / (totalLength - cumulatedHistogram[componentIndex][firstNonZero[componentIndex]]);
                }
            }
            
            // Each channel is looked up in its own table, indexed by the truncated original value.
            for (int i = 0; i < totalLength; ++i)
            {
                image[i].X = valueConvertTable[0][(int)image[i].X];
                image[i].Y = valueConvertTable[1][(int)image[i].Y];
                image[i].Z = valueConvertTable[2][(int)image[i].Z];
            }
        }
    }
}
