/*
 * Picks one of three brushes for a picture from the "_TOUCHED_" plus eight-digit date suffix in
 * its file name, the suffix that PictureIOHandler.SaveImage appends. A name carrying today's date
 * gets TouchedTodayBrush, any other dated suffix gets TouchedBrush, and every other name gets
 * NormalBrush.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;

namespace RalteNia.PhotoTouch.View
{
    public class PictureNameToBrushConverter : IValueConverter
    {
        #region Fields

        private const string touched = "_TOUCHED_";
        #endregion

        #region Constructors
        
        public PictureNameToBrushConverter()
        {
        }
        #endregion

        #region Properties

        public Brush NormalBrush
        {
            get;
            set;
        }

        public Brush TouchedBrush
        {
            get;
            set;
        }

        public Brush TouchedTodayBrush
        {
            get;
            set;
        }
        #endregion

        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The suffix is 17 characters long and is rebuilt from the local clock on each call,
            // so a name counts as "today" only until the date changes.
            var todaySuffix = touched + DateTime.Now.ToString("yyyyMMdd");
            var name = Path.GetFileNameWithoutExtension(value as string);
            // The name must be strictly longer than the suffix, so a name that is only the suffix
            // stays Normal.
            if (name.Length > todaySuffix.Length)
            {
                if (name.EndsWith(todaySuffix))
                {
                    return TouchedTodayBrush;
                }
                // Keeps the last 17 characters. For "beach_TOUCHED_" plus an older date, these are
                // "_TOUCHED_" plus eight digits, and those digits parse to give TouchedBrush.
                name = name.Substring(name.Length - todaySuffix.Length);
                if (name.StartsWith(touched))
                {
                    name = name.Substring(name.Length - 8);
                    int touchedDate;
                    if (int.TryParse(name, out touchedDate))
                    {
                        return TouchedBrush;
                    }
                }
            }

            return NormalBrush;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
        #endregion
    }
}
