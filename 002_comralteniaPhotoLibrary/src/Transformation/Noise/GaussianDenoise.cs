/*
 * Blurs an image in place with a 3x3 kernel weighted 1 2 1 / 2 4 2 / 1 2 1 over all three
 * channels, whichever colour space they hold. Every output pixel reads only the unmodified copy,
 * so the processing order does not affect the result. The outermost rows and columns keep their
 * original values. Images narrower or shorter than 3 pixels are returned unchanged, because they
 * have no interior pixel.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation.Noise
{
    public class GaussianDenoise : ITransformation
    {
        public void Transform(FloatColor[] image, int width, int height)
        {
            if (width < 3 || height < 3)
                return;

            float accX, accY, accZ;

            // the blur reads the pixels as they were before it
            FloatColor[] source = (FloatColor[])image.Clone();

            // prevRow, currentRow and nextRow hold the start indexes of rows j-1, j and j+1.
            // Starting at 0 and width, they shift to rows 0, 1 and 2 on the first pass, so only
            // additions are needed per row.
            int currentRow = 0;
            int nextRow = width;

            for (int j = 1; j < height - 1; ++j)
            {
                int prevRow = currentRow;
                currentRow = nextRow;
                nextRow += width;
                // i runs from 1 to width-2, so i-1 and i+1 never cross into a neighbouring row.
                for (int i = 1; i < width - 1; ++i)
                {
                    accX = 0;
                    accY = 0;
                    accZ = 0;

                    FloatColor color;

                    // the first row
                    color = source[prevRow + i - 1];
                    accX += 1 * color.X;
                    accY += 1 * color.Y;
                    accZ += 1 * color.Z;

                    color = source[prevRow + i];
                    accX += 2 * color.X;
                    accY += 2 * color.Y;
                    accZ += 2 * color.Z;

                    color = source[prevRow + i + 1];
                    accX += 1 * color.X;
                    accY += 1 * color.Y;
                    accZ += 1 * color.Z;


                    // the second row
                    color = source[currentRow + i - 1];
                    accX += 2 * color.X;
                    accY += 2 * color.Y;
                    accZ += 2 * color.Z;

                    color = source[currentRow + i];
                    accX += 4 * color.X;
                    accY += 4 * color.Y;
                    accZ += 4 * color.Z;

                    color = source[currentRow + i + 1];
                    accX += 2 * color.X;
                    accY += 2 * color.Y;
                    accZ += 2 * color.Z;

                    // the third row
                    color = source[nextRow + i - 1];
                    accX += 1 * color.X;
                    accY += 1 * color.Y;
                    accZ += 1 * color.Z;

                    color = source[nextRow + i];
                    accX += 2 * color.X;
                    accY += 2 * color.Y;
                    accZ += 2 * color.Z;

                    color = source[nextRow + i + 1];
                    accX += 1 * color.X;
                    accY += 1 * color.Y;
                    accZ += 1 * color.Z;

                    // Dividing by 16, the sum of the weights, keeps flat areas unchanged: nine
                    // equal values v give 16 * v / 16 = v.
                    image[currentRow + i].X = accX / 16;
                    image[currentRow + i].Y = accY / 16;
                    image[currentRow + i].Z = accZ / 16;
                }
            }
        }
    }
}
