// Stand-in for System.Windows.Media.Imaging of Silverlight for Windows Phone 7.1, through SkiaSharp:
// decoding, the WriteableBitmap with its pixels as the phone has them (one int a pixel, 0xAARRGGBB,
// premultiplied, row by row), JPEG encoding and the drawing of a frame creator's Grid.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Shapes;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None
    }

    public abstract class BitmapSource : ImageSource
    {
        internal int[] pixels = new int[0];

        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        internal void Allocate(int width, int height)
        {
            PixelWidth = width;
            PixelHeight = height;
            pixels = new int[width * height];
        }

        /// <summary>The pixels as a Skia bitmap, without copying them.</summary>
        internal SKBitmap Wrap()
        {
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            SKBitmap bitmap = new SKBitmap();
            bitmap.InstallPixels(new SKImageInfo(PixelWidth, PixelHeight, SKColorType.Bgra8888, SKAlphaType.Premul),
                handle.AddrOfPinnedObject(), PixelWidth * 4, (address, context) => handle.Free());
            return bitmap;
        }
    }

    public class BitmapImage : BitmapSource
    {
        private Uri uriSource;

        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public BitmapCreateOptions CreateOptions { get; set; }

        /// <summary>A relative URI names a file of the app's folder.</summary>
        public Uri UriSource
        {
            get
            {
                return uriSource;
            }

            set
            {
                uriSource = value;
                // The file is decoded at once and synchronously, and a missing file throws here,
                // whereas Silverlight loads the image in the background and reports failure
                // through ImageFailed.
                using (Stream stream = File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, value.OriginalString.TrimStart('/'))))
                {
                    SetSource(stream);
                }
            }
        }

        public void SetSource(Stream streamSource)
        {
            using (SKCodec codec = SKCodec.Create(streamSource))
            {
                Allocate(codec.Info.Width, codec.Info.Height);
                using (SKBitmap bitmap = Wrap())
                {
                    codec.GetPixels(bitmap.Info, bitmap.GetPixels());
                }
            }
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            Allocate(pixelWidth, pixelHeight);
        }

        public WriteableBitmap(BitmapSource source)
        {
            Allocate(source.PixelWidth, source.PixelHeight);
            Array.Copy(source.pixels, pixels, pixels.Length);
        }

        public int[] Pixels
        {
            get { return pixels; }
        }

        /// <summary>
        /// Draws a Grid's children as the frame creators lay them out: a Rectangle at its Margin's left and top,
        /// an Image scaled uniformly and centred into the box that its Margin leaves, a TextBlock at its Margin's
        /// left and top.
        /// </summary>
        public void Render(FrameworkElement element, Transform transform)
        {
            // The transform argument is ignored and the element must be a Grid, whereas
            // Silverlight applies the transform and renders any element.
            using (SKBitmap target = Wrap())
            using (SKCanvas canvas = new SKCanvas(target))
            using (SKPaint paint = new SKPaint { IsAntialias = true })
            {
                foreach (FrameworkElement child in ((Grid)element).Children)
                {
                    float left = (float)child.Margin.Left;
                    float top = (float)child.Margin.Top;
                    if (child is Rectangle)
                    {
                        paint.Color = ToSkia(((Rectangle)child).Fill);
                        canvas.DrawRect(left, top, (float)child.Width, (float)child.Height, paint);
                    }
                    else if (child is Image)
                    {
                        BitmapSource source = (BitmapSource)((Image)child).Source;
                        float boxWidth = PixelWidth - left - (float)child.Margin.Right;
                        float boxHeight = PixelHeight - top - (float)child.Margin.Bottom;
                        float scale = Math.Min(boxWidth / source.PixelWidth, boxHeight / source.PixelHeight);
                        float width = source.PixelWidth * scale;
                        float height = source.PixelHeight * scale;
                        using (SKBitmap bitmap = source.Wrap())
                        {
                            canvas.DrawBitmap(bitmap, SKRect.Create(left + (boxWidth - width) / 2, top + (boxHeight - height) / 2, width, height));
                        }
                    }
                    else if (child is TextBlock)
                    {
                        TextBlock textBlock = (TextBlock)child;
                        using (SKFont font = new SKFont(SKTypeface.Default, (float)textBlock.FontSize))
                        {
                            paint.Color = ToSkia(textBlock.Foreground);
                            canvas.DrawText(textBlock.Text, left, top - font.Metrics.Ascent, SKTextAlign.Left, font, paint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty because Render already writes straight into the pixels, whereas Silverlight shows
        /// rendered content only after Invalidate is called.
        /// </summary>
        public void Invalidate()
        {
        }

        private static SKColor ToSkia(Brush brush)
        {
            Color color = ((SolidColorBrush)brush).Color;
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (SKBitmap source = bitmap.Wrap())
            using (SKBitmap scaled = source.Resize(new SKImageInfo(targetWidth, targetHeight, SKColorType.Bgra8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear)))
            {
                scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }
}
