/*
 * Exposes a LocalizableStrings instance for bindings and refreshes UI text by replacing that
 * instance.
 */
using System.ComponentModel;

namespace RalteNia.PhotoTouch.Text
{
	public class LocalizableStringsProvider : INotifyPropertyChanged
	{
		#region Constructors
		public LocalizableStringsProvider()
		{
			UpdateStrings();
		}
		#endregion

		#region Properties

		public LocalizableStrings LocalizableStrings
		{
			get;
			private set;
		}
		#endregion

		#region Methods

		public void UpdateStrings()
		{
			// Assigning a fresh instance and then raising PropertyChanged makes every binding on
			// this property re-read its strings. During the constructor no handler is attached
			// yet, so only the value is set.
			LocalizableStrings = new LocalizableStrings();

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("LocalizableStrings"));
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
