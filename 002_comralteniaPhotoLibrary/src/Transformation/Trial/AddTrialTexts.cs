/*
 * Stamps a mask several times across an image in staggered rows, setting all three channels of
 * each masked pixel to zero. The mask is built from the near-black pixels of a bitmap loaded from
 * a path. If loading fails, the mask stays null, each Transform tries again, and while it remains
 * null the image is left unchanged.
 */
using System;

using RalteNia.PhotoLibrary.Color;
using System.Windows.Media.Imaging;

namespace RalteNia.PhotoLibrary.Transformation.Trial
{
    public class AddTrialTexts : ITransformation
    {
        private string TrialImagePath { get; set; }
        private int TrialWidth { get; set; }
        private int TrialHeight { get; set; }
        private bool[,] TrialPixels { get; set; }

        public AddTrialTexts(string trialImagePath)
        {
            TrialImagePath = trialImagePath;
            InitializeTrialText();
        }

        private void EnsureTrialTextInitialized() {
            if (TrialPixels == null) {
                InitializeTrialText();
            }
        }

        private void InitializeTrialText() {
            WriteableBitmap b = LoadTrialBitmap();
            if (b != null) {
                TrialWidth = b.PixelWidth;
                TrialHeight = b.PixelHeight;
                TrialPixels = new bool[TrialWidth, TrialHeight];
                for (int x = 0; x < TrialWidth; x++) {
                    for (int y = 0; y < TrialHeight; y++) {
                        int color = b.Pixels[y * b.PixelWidth + x];
                        // A mask pixel is set only when red, green and blue are all below 30. The
                        // mask is indexed [x, y], while Pixels is row-major.
                        TrialPixels[x, y] = ((int)(color & 0xFF0000) >> 16 < 30) && ((int)(color & 0x00FF00) >> 8 < 30) && ((int)(color & 0x0000FF) < 30);
                    }
                }
            }
        }

        //成功返回图像，否则返回null
        private WriteableBitmap LoadTrialBitmap() {
            try {
                // Any exception while loading is caught and turned into a null result. The path is
                // taken as a relative URI.
                Uri uri = new Uri(TrialImagePath, UriKind.Relative);
                BitmapImage bitmap = new BitmapImage();
                // None makes the image decode at once instead of on demand, so the WriteableBitmap
                // built from it has its pixels.
                bitmap.CreateOptions = BitmapCreateOptions.None;
                //不是从远端而是从本地程序路径加载，所以文件流处理都不需要了
                bitmap.UriSource = uri;
                return new WriteableBitmap(bitmap);
            }
            catch (Exception) {
                return null;
            }
        }

        public void Transform(FloatColor[] image, int width, int height)
        {
            EnsureTrialTextInitialized();

            if (TrialPixels != null) {
                // Both starting offsets are half the mask height.
                int topOffset = TrialHeight / 2;
                int leftOffset = TrialHeight / 2;
                // For a 640x480 image and a 200x40 mask: lineCount is 6, each row moves right by
                // (640 - 40 - 200) / 6 = 66 and down by 80, and the tops fall at 20, 100, 180 and
                // so on.
                int lineCount = Math.Max(1, height / TrialHeight / 2);
                int leftOffsetStep = (int)Math.Max(0, (width - TrialHeight - TrialWidth) / lineCount);
                int lineHeight = 2 * TrialHeight;

                int i, j, x, y;
                for (int line = 0; line < lineCount; line++) {
                    // The x < width and y < height tests clip any part of the mask that goes past
                    // the right or bottom edge, instead of wrapping it.
                    for (i = 0, x = leftOffset; i < TrialWidth && x < width; i++, x++) {
                        for (j = 0, y = topOffset; j < TrialHeight && y < height; j++, y++) {
                            if (TrialPixels[i, j])
                            {
                                image[x + y * width].X = image[x + y * width].Y = image[x + y * width].Z = 0;
                            }
                        }
                    }
                    leftOffset += leftOffsetStep;
                    topOffset += lineHeight;
                }
            }
        }
    }
}
