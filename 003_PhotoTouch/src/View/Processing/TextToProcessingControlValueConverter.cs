/*
 * Turns a state string from ProcessingViewModel into the control to show. It returns the progress
 * control, the done control, or null for any other value.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using RalteNia.PhotoTouch.ViewModel.Processing;


namespace RalteNia.PhotoTouch.View.Processing
{
	public class TextToProcessingControlValueConverter : IValueConverter
	{
		#region Properties

		public UserControl ProcessingProgressControl
		{
			get;
			set;
		}

		public UserControl ProcessingDoneControl
		{
			get;
			set;
		}

		#endregion
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string text = value as string;
			// A non-string or null value matches no case and falls through to null.
			switch (text)
			{
				case ProcessingViewModel.ProcessingControlProgress:
					return ProcessingProgressControl;
				case ProcessingViewModel.ProcessingControlDone:
					return ProcessingDoneControl;
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only one-way bindings are supported.
			throw new NotImplementedException();
		}

		#endregion
	}
}
