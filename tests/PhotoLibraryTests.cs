/*
 * Unit-tests the image library's transforms, converters and frame creators on tiny hand-built
 * FloatColor arrays or bitmaps whose results can be worked out by hand. Each transform takes the
 * array with its width and height and changes the colours in place. X, Y and Z hold R, G and B, or
 * hue, saturation and value once RGBToHSVConverter has run. Rgb and Values build those arrays, and
 * Tolerance compares float sequences to within 0.01.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalteNia.PhotoLibrary.Color;
using RalteNia.PhotoLibrary.Frame;
using RalteNia.PhotoLibrary.Image;
using RalteNia.PhotoLibrary.Transformation.ColorSpace;
using RalteNia.PhotoLibrary.Transformation.Histogram;
using RalteNia.PhotoLibrary.Transformation.Noise;
using RalteNia.PhotoLibrary.Transformation.Saturation;
using RalteNia.PhotoLibrary.Transformation.Trial;
using Xunit;

namespace PhotoTouch.Tests
{
    public class PhotoLibraryTests
    {
        private static FloatColor Rgb(float r, float g, float b)
        {
            return new FloatColor { X = r, Y = g, Z = b };
        }

        private static FloatColor[] Values(params float[] values)
        {
            return values.Select(value => Rgb(value, value, value)).ToArray();
        }

        [Fact]
        public void DataTypeConverterUnpacksAndPacksArgbPixels()
        {
            WriteableBitmap bitmap = new WriteableBitmap(2, 1);
            // Unpacking splits the ARGB bytes into floats, so 0x10, 0x20 and 0x30 become 16, 32
            // and 48. Packing 200, 100 and 50 gives 0xC8, 0x64 and 0x32 with alpha 0xFF.
            bitmap.Pixels[0] = unchecked((int)0xFF102030);
            FloatColor[] matrix = new FloatColor[2];
            DataTypeConverter converter = new DataTypeConverter();

            converter.ConvertImageToRGBMatrix(bitmap, matrix);
            Assert.Equal(new[] { 16f, 32f, 48f }, new[] { matrix[0].X, matrix[0].Y, matrix[0].Z });

            matrix[1] = Rgb(200, 100, 50);
            converter.ConvertRGBMatrixToImage(matrix, bitmap);
            Assert.Equal(unchecked((int)0xFFC86432), bitmap.Pixels[1]);
        }

        [Fact]
        public void RgbToHsvAndBackReturnsTheColours()
        {
            FloatColor[] image = { Rgb(128, 128, 128), Rgb(255, 0, 0), Rgb(40, 200, 120), Rgb(200, 50, 100) };

            new RGBToHSVConverter().Transform(image, 4, 1);
            // Hue runs in sixths of the circle from 0 to 6 and saturation from 0 to 1, while value
            // keeps the 0–255 scale. For (40, 200, 120), max is 200 and min is 40, so saturation
            // is 160/200 = 0.8 and hue is 2 + (120 − 40)/160 = 2.5. For (200, 50, 100), hue is (50
            // − 100)/150 + 6 = 17/3.
            Assert.Equal(new[] { 0f, 0f, 128f, 0f, 1f, 255f, 2.5f, 0.8f, 200f, 17f / 3, 0.75f, 200f }, image.SelectMany(c => new[] { c.X, c.Y, c.Z }), new Tolerance());

            // Converting back must restore every original colour, within the tolerance.
            new HSVToRGBConverter().Transform(image, 4, 1);
            Assert.Equal(new[] { 128f, 128f, 128f, 255f, 0f, 0f, 40f, 200f, 120f, 200f, 50f, 100f }, image.SelectMany(c => new[] { c.X, c.Y, c.Z }), new Tolerance());
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float x, float y)
            {
                return Math.Abs(x - y) < 0.01;
            }

            public int GetHashCode(float value)
            {
                // A constant hash means values that compare equal within 0.01 can never be split
                // by their hash codes.
                return 0;
            }
        }

        [Fact]
        public void HsvHistogramStretchMapsTheUsedLevelsOntoTheWholeRange()
        {
            FloatColor[] image = Values(50, 100, 150);

            new HSVHistogramStretch().Transform(image, 3, 1);

            // Stretch maps the lowest used value to 0 and the highest to 255 linearly, so 100
            // becomes (100 − 50) × 255 / 100 = 127.5.
            Assert.Equal(new[] { 0f, 127.5f, 255f }, image.Select(c => c.Z));

            FloatColor[] solid = Values(80, 80, 80);
            // When all values are equal there is no range to stretch, and the picture is left as
            // it is.
            new HSVHistogramStretch().Transform(solid, 3, 1);
            Assert.Equal(new[] { 80f, 80f, 80f }, solid.Select(c => c.Z));
        }

        [Fact]
        public void HistogramEqualizationsSpreadADullPicture()
        {
            FloatColor[] value = Values(100, 120, 140, 140);
            FloatColor[] rgb = { Rgb(100, 10, 200), Rgb(120, 20, 210), Rgb(140, 30, 220), Rgb(140, 30, 220) };

            new HSVHistogramEqualize().Transform(value, 4, 1);
            new RGBHistogramEqualize().Transform(rgb, 4, 1);

            // Levels 100, 120 and 140 have cumulative counts 1, 2 and 4 out of 4. The formula
            // (count − 1) / (4 − 1) × 255 maps them to 0, 85 and 255. The RGB version applies this
            // to each channel on its own.
            Assert.Equal(new[] { 0f, 85f, 255f, 255f }, value.Select(c => c.Z));
            Assert.Equal(new[] { 0f, 85f, 255f }, new[] { rgb[0].Y, rgb[1].X, rgb[2].Z });

            FloatColor[] solidValue = Values(90, 90);
            FloatColor[] solidRed = { Rgb(200, 10, 30), Rgb(200, 20, 40) };
            new HSVHistogramEqualize().Transform(solidValue, 2, 1);
            new RGBHistogramEqualize().Transform(solidRed, 2, 1);
            Assert.Equal(new[] { 90f, 90f }, solidValue.Select(c => c.Z));
            // A channel with a single level is left unchanged, as red 200 is here. The other
            // channels are still equalized on their own, so green 10, 20 and blue 30, 40 each
            // become 0 and 255.
            Assert.Equal(new[] { 200f, 0f, 0f, 200f, 255f, 255f }, solidRed.SelectMany(c => new[] { c.X, c.Y, c.Z }));
        }

        [Fact]
        public void RgbHistogramStretchKeepsDarkRedsOfAFullRange()
        {
            FloatColor[] image = Enumerable.Range(0, 256).Select(level => Rgb(level, level, level)).ToArray();

            new RGBHistogramStretch().Transform(image, 16, 16);

            // On a 16×16 ramp holding every level from 0 to 255, each channel already spans the
            // whole range, so stretching keeps level 10 at 10.
            Assert.Equal(10f, image[10].X);
            Assert.Equal(10f, image[10].Z);

            FloatColor[] solidRed = { Rgb(200, 10, 30), Rgb(200, 20, 40) };
            new RGBHistogramStretch().Transform(solidRed, 2, 1);
            // As with equalization, a constant red channel stays at 200 while green and blue are
            // stretched to 0 and 255.
            Assert.Equal(new[] { 200f, 0f, 0f, 200f, 255f, 255f }, solidRed.SelectMany(c => new[] { c.X, c.Y, c.Z }));
        }

        [Fact]
        public void SaturationIncreaseRaisesSaturationUpToOne()
        {
            FloatColor[] image = { Rgb(3, 0.5f, 100), Rgb(3, 0.9f, 100) };

            new SaturationIncrease(SaturationIncrease.IncreaseRatioStandard).Transform(image, 2, 1);

            // The standard ratio raises saturation 0.5 to 0.6 and caps 0.9 at 1, while value stays
            // 100.
            Assert.Equal(0.6f, image[0].Y, 4);
            Assert.Equal(1f, image[1].Y);
            Assert.Equal(100f, image[0].Z);
        }

        [Fact]
        public void GaussianDenoiseSmoothsAnInnerSpikeAndLeavesTheBorder()
        {
            FloatColor[] image = Values(new float[25]);
            image[12] = Rgb(160, 160, 160);

            // In a 5×5 black picture with a 160 spike at centre index 12, the expected values
            // match a 3×3 kernel weighted 1-2-1 over 16. That gives 160 × 4/16 = 40 at the centre,
            // 160 × 2/16 = 20 beside it, and 160/16 = 10 on the diagonals. Border pixels stay 0.
            new GaussianDenoise().Transform(image, 5, 5);

            Assert.Equal(40f, image[12].X);
            Assert.Equal(10f, image[6].Y);
            Assert.Equal(20f, image[13].Z);
            Assert.Equal(10f, image[18].Y);
            Assert.All(new[] { 0, 1, 2, 3, 4, 5, 9, 10, 14, 15, 19, 20, 21, 22, 23, 24 }, i => Assert.Equal(0f, image[i].X));
        }

        [Fact]
        public void AddTrialTextsBlackensTheTrialImagesDarkPixelsAtItsOffset()
        {
            WriteableBitmap trial = new WriteableBitmap(new BitmapImage(new Uri("/Resources/Trial/Trial.jpg", UriKind.Relative)));
            // The target is 20 pixels wider and twice as tall as the trial image and fully white.
            // The text is expected at an offset of half the trial height in both x and y.
            int width = trial.PixelWidth + 20, height = trial.PixelHeight * 2;
            FloatColor[] image = Values(Enumerable.Repeat(255f, width * height).ToArray());
            int offset = trial.PixelHeight / 2;

            new AddTrialTexts("/Resources/Trial/Trial.jpg").Transform(image, width, height);

            for (int i = 0; i < image.Length; i++)
            {
                int x = i % width - offset, y = i / width - offset;
                bool inside = x >= 0 && y >= 0 && x < trial.PixelWidth && y < trial.PixelHeight;
                // A trial pixel counts as dark when each of its three colour bytes is under 30.
                // Exactly those pixels must turn black, and every other pixel must stay 255.
                bool dark = inside && Enumerable.Range(0, 3).All(c => ((trial.Pixels[y * trial.PixelWidth + x] >> (8 * c)) & 0xFF) < 30);
                Assert.Equal(dark ? 0f : 255f, image[i].X);
            }

            // Requires at least one pixel to have been blackened, so the loop's checks cannot all
            // fall on untouched pixels.
            Assert.Contains(image, c => c.X == 0);
        }

        [Fact]
        public void SimpleFrameCreatorFramesThePictureWithRoomForTheDescription()
        {
            // Each pixel gets a colour from its x and y, so the picture's corner pixels can be
            // found again inside the frame.
            WriteableBitmap picture = Pictures.Make(60, 40, (x, y) => (x * 4 << 16) | (y * 6 << 8) | 100);

            WriteableBitmap framed = new SimpleFrameCreator(Colors.Yellow, Colors.Black).CreateFrame(picture, "Holiday");

            // The 60×40 picture grows to 64×48, with a 2-pixel yellow border on the left, right
            // and top and 6 extra rows at the bottom for the description. The top-left pixel lands
            // at (2, 2), and the bottom-right pixel (59, 39) lands at (61, 41).
            Assert.Equal(64, framed.PixelWidth);
            Assert.Equal(48, framed.PixelHeight);
            Assert.Equal(unchecked((int)0xFFFFFF00), framed.Pixels[0]);
            Assert.Equal(picture.Pixels[0], framed.Pixels[2 * 64 + 2]);
            Assert.Equal(picture.Pixels[39 * 60 + 59], framed.Pixels[41 * 64 + 61]);
        }

        [Fact]
        public void ThinFrameCreatorsDrawTheLineBetweenFrameAndPicture()
        {
            WriteableBitmap picture = Pictures.Make(120, 80, (x, y) => 0x4080C0);

            WriteableBitmap inner = new ThinInnerFrameCreator(Colors.White, Colors.Black, Colors.Black).CreateFrame(picture, null);
            WriteableBitmap outer = new ThinOuterFrameCreator(Colors.White, Colors.Black, Colors.Black).CreateFrame(picture, null);

            // Both thin frames add 5 pixels on every side, so 120×80 becomes 130×90 and the
            // picture starts at (5, 5). The value −1 is opaque white and −16777216 is opaque
            // black. The inner creator draws the black line at (4, 4), next to the picture, and
            // the outer creator draws it at (0, 0), with white at (1, 1).
            Assert.Equal(130, inner.PixelWidth);
            Assert.Equal(90, outer.PixelHeight);
            Assert.Equal(new[] { -1, -16777216, picture.Pixels[0] }, new[] { inner.Pixels[0], inner.Pixels[4 * 130 + 4], inner.Pixels[5 * 130 + 5] });
            Assert.Equal(new[] { -16777216, -1, picture.Pixels[0] }, new[] { outer.Pixels[0], outer.Pixels[1 * 130 + 1], outer.Pixels[5 * 130 + 5] });
        }
    }
}
