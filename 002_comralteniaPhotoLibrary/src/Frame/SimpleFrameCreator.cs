/*
 * Builds a larger bitmap that puts a solid border in one brush around the source picture and, when
 * a description is given, a caption band below the picture in a second brush. It sizes the border
 * from the source, then stacks a filled rectangle, the picture and the text in a Grid and renders
 * that Grid into the new bitmap. The source bitmap is only read.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RalteNia.PhotoLibrary.Frame
{
    public class SimpleFrameCreator : IFrameCreator
    {
        private Brush frameBrush;
        private Brush textBrush;

        public SimpleFrameCreator(System.Windows.Media.Color frameColor, System.Windows.Media.Color textColor)
        {
            frameBrush = new SolidColorBrush(frameColor);
            textBrush = new SolidColorBrush(textColor);
        }

        public WriteableBitmap CreateFrame(WriteableBitmap source, string description)
        {
            int frameWidth;

            // The border is the larger of width/30 and height/20 for landscape sources, with the
            // divisors swapped otherwise; a 600x400 source gets max(20, 20) = 20 pixels.
            if (source.PixelWidth > source.PixelHeight)
                frameWidth = Math.Max(source.PixelWidth / 30, source.PixelHeight / 20);
            else
                frameWidth = Math.Max(source.PixelWidth / 20, source.PixelHeight / 30);

            int resultImageHeight = source.PixelHeight + 2 * frameWidth;
            // A non-null description adds two more border widths below the picture. An empty
            // string still reserves this band but draws no text, because the text step tests
            // IsNullOrEmpty.
            if (description != null)
                resultImageHeight += 2 * frameWidth;

            WriteableBitmap borderedImage = new WriteableBitmap(source.PixelWidth + 2 * frameWidth, resultImageHeight);
            Grid grid = new Grid();

            #region Draw Frame

            Rectangle rectangle = new Rectangle();
            rectangle.Width = borderedImage.PixelWidth;
            rectangle.Height = borderedImage.PixelHeight;
            rectangle.Fill = frameBrush;
            grid.Children.Add(rectangle);
            #endregion

            #region Draw Image

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = source;
            // The 3 * frameWidth bottom margin keeps the picture out of the caption band: with a
            // 20-pixel border the 480-pixel-high result minus 20 and 60 leaves exactly the 400
            // source rows.
            image.Margin = new System.Windows.Thickness(frameWidth, frameWidth, frameWidth, description != null ? 3 * frameWidth : frameWidth);
            grid.Children.Add(image);

            #endregion

            #region Draw Description

            if (!string.IsNullOrEmpty(description))
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = description;
                textBlock.FontSize = frameWidth;
                // The text starts 2 * frameWidth above the bottom edge, inside the caption band,
                // and its font size equals the border width.
                textBlock.Margin = new System.Windows.Thickness(frameWidth, borderedImage.PixelHeight - 2 * frameWidth, 0, 0);
                textBlock.Foreground = textBrush;
                grid.Children.Add(textBlock);
            }

            #endregion

            // Render takes effect only once Invalidate is called, so both calls are needed before
            // the bitmap is returned.
            borderedImage.Render(grid, null);
            borderedImage.Invalidate();

            return borderedImage;
        }
    }
}
