/*
 * Frames the source with a thin line of a second colour on the outer edge. A full-size rectangle
 * in outerFrameBrush is covered by a main-colour rectangle inset by outerFrameOffset on every
 * side, so only an outer strip of that width keeps the thin colour. The picture and the caption
 * sit inside both rectangles, each shifted inward by outerFrameOffset compared with the plain
 * frame layout, and the Grid is then rendered into the new bitmap.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RalteNia.PhotoLibrary.Frame
{
    public class ThinOuterFrameCreator : IFrameCreator
    {
        private Brush frameBrush;
        private Brush outerFrameBrush;
        private Brush textBrush;

        public ThinOuterFrameCreator(System.Windows.Media.Color frameColor, System.Windows.Media.Color outerFrameColor, System.Windows.Media.Color textColor)
        {
            frameBrush = new SolidColorBrush(frameColor);
            outerFrameBrush = new SolidColorBrush(outerFrameColor);
            textBrush = new SolidColorBrush(textColor);
        }

        public WriteableBitmap CreateFrame(WriteableBitmap source, string description)
        {
            int frameWidth;

            if (source.PixelWidth > source.PixelHeight)
                frameWidth = Math.Max(source.PixelWidth / 30, source.PixelHeight / 20);
            else
                frameWidth = Math.Max(source.PixelWidth / 20, source.PixelHeight / 30);

            // A quarter of the border, rounded down; a 20-pixel border gives 5 pixels.
            int outerFrameOffset = frameWidth / 4;
            int resultImageHeight = source.PixelHeight + 2 * frameWidth + 2 * outerFrameOffset;
            if (description != null)
                resultImageHeight += 2 * frameWidth;

            WriteableBitmap borderedImage = new WriteableBitmap(source.PixelWidth + 2 * frameWidth + 2 * outerFrameOffset, resultImageHeight);
            Grid grid = new Grid();

            #region Draw Frame

            Rectangle outerFrame = new Rectangle();
            outerFrame.Width = borderedImage.PixelWidth;
            outerFrame.Height = borderedImage.PixelHeight;
            outerFrame.Fill = outerFrameBrush;
            grid.Children.Add(outerFrame);

            Rectangle innerFrame = new Rectangle();
            // Because it is inset only by the thin offset, this main-colour rectangle also covers
            // the caption band, unlike the inner rectangle in ThinInnerFrameCreator.
            innerFrame.Width = borderedImage.PixelWidth - 2 * outerFrameOffset;
            innerFrame.Height = borderedImage.PixelHeight - 2 * outerFrameOffset;
            innerFrame.Margin = new System.Windows.Thickness(outerFrameOffset, outerFrameOffset, outerFrameOffset, outerFrameOffset);
            innerFrame.Fill = frameBrush;
            grid.Children.Add(innerFrame);
            #endregion

            #region Draw Image

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = source;
            // For a 600x400 source with a caption, the bitmap is 650x490 and the margins 25, 25,
            // 25 and 65 leave exactly 600x400 for the picture.
            image.Margin = new System.Windows.Thickness(frameWidth + outerFrameOffset, frameWidth + outerFrameOffset, frameWidth + outerFrameOffset, (description != null ? 3 * frameWidth : frameWidth) + outerFrameOffset);
            grid.Children.Add(image);

            #endregion

            #region Draw Description

            if (!string.IsNullOrEmpty(description))
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = description;
                textBlock.FontSize = frameWidth;
                // Shifting the text right and up by outerFrameOffset keeps it inside the thin
                // outer line; with a height of 490 the text starts at row 490 - 40 - 5 = 445.
                textBlock.Margin = new System.Windows.Thickness(frameWidth + outerFrameOffset, borderedImage.PixelHeight - 2 * frameWidth - outerFrameOffset, 0, 0);
                textBlock.Foreground = textBrush;
                grid.Children.Add(textBlock);
            }

            #endregion

            // As in the other creators, Invalidate must follow Render for the drawing to appear.
            borderedImage.Render(grid, null);
            borderedImage.Invalidate();

            return borderedImage;
        }
    }
}
