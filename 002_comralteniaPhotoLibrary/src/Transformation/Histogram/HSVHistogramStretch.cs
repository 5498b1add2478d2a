/*
 * Stretches the value channel Z of an HSV image in place so that the lowest and highest
 * well-populated bins map linearly onto 0 and 255; values outside them are clamped.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Histogram
{
    public class HSVHistogramStretch : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;

            int[] histogram = new int[256];
            for (int i = 0; i < totalLength; ++i)
                ++histogram[(int)image[i].Z];

            // A bin counts only if it holds more than totalLength / 25600 pixels: 640x480 gives a
            // threshold of 12, and images under 25600 pixels give 0, so any occupied bin counts.
            int pixelsCountThreshold = totalLength / 25600;

            int lowest = -1;
            int highest = -1;

            for (int i = 0; i < 256; ++i)
            {
                if (histogram[i] > pixelsCountThreshold)
                {
                    if (lowest == -1)
                        lowest = i;
                    highest = i;
                }
            }

            float[] valueConvertTable = new float[256];
            for (int i = 0; i < 256; ++i)
            {
                // With lowest 20 and highest 220, a value of 120 becomes 255 * 100 / 200 = 127.5.
                // If only one bin qualifies, that bin keeps its value.
                if (i < lowest)
                    valueConvertTable[i] = 0;
                else if (i > highest)
                    valueConvertTable[i] = 255;
                else if (highest == lowest)
                    valueConvertTable[i] = i;
                else
                    valueConvertTable[i] = (255f * (i - lowest)) / (highest - lowest);
            }

            for (int i = 0; i < totalLength; ++i)
                image[i].Z = valueConvertTable[(int)image[i].Z];
        }
    }
}
