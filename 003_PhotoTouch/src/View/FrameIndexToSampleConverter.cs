/*
 * Turns a frame index into a preview bitmap of that frame, for use in data binding.
 */
namespace RalteNia.PhotoTouch.View
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// One-way value converter: indices 0 through 10 each map to a fixed frame sample image, any
    /// other integer yields null, and ConvertBack always throws NotSupportedException.
    /// </summary>
    public class FrameIndexToSampleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int; a null or any other type throws here rather
            // than reaching the default case.
            int index = (int)value;
            switch (index)
            {
                case 0:
                    // A new BitmapImage is built on every call, so each binding update creates its
                    // own image object.
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_White_Black.jpg", UriKind.Relative));
                case 1:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_Black_White.jpg", UriKind.Relative));
                case 2:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_DarkBlue_White.jpg", UriKind.Relative));
                case 3:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_DarkViolet_White.jpg", UriKind.Relative));
                case 4:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_DarkGreen_Black.jpg", UriKind.Relative));
                case 5:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_Red_Black.jpg", UriKind.Relative));
                case 6:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameSimple_Yellow_Black.jpg", UriKind.Relative));
                case 7:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameThinOuterSimple_White_Black_Black.jpg", UriKind.Relative));
                case 8:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameThinOuterSimple_Black_White_White.jpg", UriKind.Relative));
                case 9:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameThinInnerSimple_White_Black_Black.jpg", UriKind.Relative));
                case 10:
                    return new BitmapImage(new Uri("/Resources/Frames/FrameThinInnerSimple_Black_White_White.jpg", UriKind.Relative));
                // Out-of-range indices, such as 11 or -1, return null and leave the target without
                // an image.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
