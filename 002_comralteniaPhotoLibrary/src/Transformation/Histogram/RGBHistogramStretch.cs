/*
 * Stretches X, Y and Z independently in place. Each channel's lowest and highest bins with more
 * pixels than its own threshold map to 0 and 255, with clamping outside that range. Channels are
 * processed one after another, but pixels are rewritten only after all three tables exist.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Histogram
{
    public class RGBHistogramStretch : ITransformation
    {
        private const float basicThreshold = 256000.0f;
        /// <summary>
        /// The three ratio constants divide the pixel count, so each channel gets its own
        /// threshold.
        /// </summary>
        private const int rThresholdRatio = 671214;
        private const int gThresholdRatio = 1318175;
        private const int bThresholdRatio = 256000;

        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;

            int[][] histogram = { new int[256], new int[256], new int[256] };

            // For 1920x1080 = 2073600 pixels the thresholds are 3, 1 and 8. Integer division gives
            // 0 for small images, so any occupied bin counts.
            int[] pixelsCountThreshold = { totalLength / rThresholdRatio,
                                           totalLength / gThresholdRatio,
                                           totalLength / bThresholdRatio};

            int[] lowest = { -1, -1, -1 };
            int[] highest = { -1, -1, -1 };

            float[][] valueConvertTable = { new float[256], new float[256], new float[256] };

            for (int i = 0; i < totalLength; ++i)
            {
                ++histogram[0][(int)image[i].X];
                ++histogram[1][(int)image[i].Y];
                ++histogram[2][(int)image[i].Z];
            }

            for (int componentIndex = 0; componentIndex < 3; ++componentIndex)
            {
                for (int i = 0; i < 256; ++i)
                {
                    // The count must exceed the threshold, so a bin that only equals it is
                    // ignored.
                    if (histogram[componentIndex][i] > pixelsCountThreshold[componentIndex])
                    {
                        if (lowest[componentIndex] == -1)
                            lowest[componentIndex] = i;

                        highest[componentIndex] = i;
                    }
                }

                for (int i = 0; i < 256; ++i)
                {
                    // Bins below lowest go to 0 and bins above highest go to 255. Between them,
                    // with lowest 20 and highest 220, a value of 120 maps to 127.5. A single
                    // qualifying bin keeps its value.
                    if (i < lowest[componentIndex])
                        valueConvertTable[componentIndex][i] = 0;
                    else if (i > highest[componentIndex])
                        valueConvertTable[componentIndex][i] = 255;
                    else if (highest[componentIndex] == lowest[componentIndex])
                        valueConvertTable[componentIndex][i] = i;
                    else
                        valueConvertTable[componentIndex][i] = (255f * (i - lowest[componentIndex])) / (highest[componentIndex] - lowest[componentIndex]);
                }
            }

            // Values are truncated to an integer bin before the lookup, so they must lie in [0,
            // 256).
            for (int i = 0; i < totalLength; ++i)
            {
                image[i].X = valueConvertTable[0][(int)image[i].X];
                image[i].Y = valueConvertTable[1][(int)image[i].Y];
                image[i].Z = valueConvertTable[2][(int)image[i].Z];
            }
        }
    }
}
