/*
 * Frames the source like SimpleFrameCreator, but adds a thin line of a second colour around the
 * picture. A rectangle in innerFrameBrush fills the area inside the outer border, and the picture
 * is inset within it by innerFrameOffset, so only a strip of that width stays visible. Grid
 * children are added back to front, so the outer rectangle, inner rectangle, picture and caption
 * each paint over the ones before them.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RalteNia.PhotoLibrary.Frame
{
    public class ThinInnerFrameCreator : IFrameCreator
    {
        private Brush frameBrush;
        private Brush innerFrameBrush;
        private Brush textBrush;

        public ThinInnerFrameCreator(System.Windows.Media.Color frameColor, System.Windows.Media.Color innerFrameColor, System.Windows.Media.Color textColor)
        {
            frameBrush = new SolidColorBrush(frameColor);
            innerFrameBrush = new SolidColorBrush(innerFrameColor);
            textBrush = new SolidColorBrush(textColor);
        }

        public WriteableBitmap CreateFrame(WriteableBitmap source, string description)
        {
            int frameWidth;

            if (source.PixelWidth > source.PixelHeight)
                frameWidth = Math.Max(source.PixelWidth / 30, source.PixelHeight / 20);
            else
                frameWidth = Math.Max(source.PixelWidth / 20, source.PixelHeight / 30);

            // The line is a quarter of the border, rounded down: a 20-pixel border gives a 5-pixel
            // line, and a border under 4 pixels gives no line at all.
            int innerFrameOffset = frameWidth / 4;
            // Each dimension grows by the line on both sides; a 600x400 source with a caption
            // gives a 650x490 result.
            int resultImageHeight = source.PixelHeight + 2 * frameWidth + 2 * innerFrameOffset;
            if (description != null)
                resultImageHeight += 2 * frameWidth;

            WriteableBitmap borderedImage = new WriteableBitmap(source.PixelWidth + 2 * frameWidth + 2 * innerFrameOffset, resultImageHeight);
            Grid grid = new Grid();

            #region Draw Frame

            Rectangle outerFrame = new Rectangle();
            outerFrame.Width = borderedImage.PixelWidth;
            outerFrame.Height = borderedImage.PixelHeight;
            outerFrame.Fill = frameBrush;
            grid.Children.Add(outerFrame);

            Rectangle innerFrame = new Rectangle();
            innerFrame.Width = borderedImage.PixelWidth - 2 * frameWidth;
            // With a caption, subtracting 4 * frameWidth matches the frameWidth top margin plus
            // the 3 * frameWidth bottom margin, so the rectangle ends where the caption band
            // starts; for 490 rows that leaves 410, which is the 400-row picture plus 5 on each
            // side.
            innerFrame.Height = borderedImage.PixelHeight - (description != null ? 4 * frameWidth : 2 * frameWidth);
            innerFrame.Margin = new System.Windows.Thickness(frameWidth, frameWidth, frameWidth, description != null ? 3 * frameWidth : frameWidth);
            innerFrame.Fill = innerFrameBrush;
            grid.Children.Add(innerFrame);
            #endregion

            #region Draw Image

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = source;
            // Each margin is the inner rectangle's margin plus innerFrameOffset, so exactly
            // innerFrameOffset of that rectangle shows around the picture.
            image.Margin = new System.Windows.Thickness(frameWidth + innerFrameOffset, frameWidth + innerFrameOffset, frameWidth + innerFrameOffset, (description != null ? 3 * frameWidth : frameWidth) + innerFrameOffset);
            grid.Children.Add(image);

            #endregion

            #region Draw Description

            if (!string.IsNullOrEmpty(description))
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = description;
                textBlock.FontSize = frameWidth;
                // The caption is offset only by frameWidth and not by innerFrameOffset, so its
                // left edge lines up with the thin line, not with the picture.
                textBlock.Margin = new System.Windows.Thickness(frameWidth, borderedImage.PixelHeight - 2 * frameWidth, 0, 0);
                textBlock.Foreground = textBrush;
                grid.Children.Add(textBlock);
            }

            #endregion

            // The bitmap is rendered and invalidated the same way as in SimpleFrameCreator.
            borderedImage.Render(grid, null);
            borderedImage.Invalidate();

            return borderedImage;
        }
    }
}
