/*
 * Multiplies the saturation channel Y of an HSV image by a fixed factor in place, capping it at
 * 1.0. The two constants are preset factors for callers.
 */
using System;

using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Saturation
{
    public class SaturationIncrease : ITransformation
    {
        private float increaseRatio;

        public const float IncreaseRatioStandard = 1.2f;
        public const float IncreaseRatioExtreme = 1.8f;

        public SaturationIncrease(float increaseRatio)
        {
            this.increaseRatio = increaseRatio;
        }

        public void Transform(FloatColor[] image, int width, int height)
        {
            int totalLength = width * height;

            for (int i = 0; i < totalLength; ++i)
            {
                // With 1.2, a saturation of 0.7 becomes 0.84 and 0.9 becomes 1.0. A factor below 1
                // lowers saturation instead.
                image[i].Y = Math.Min(image[i].Y * increaseRatio, 1.0f);
            }
        }
    }
}
