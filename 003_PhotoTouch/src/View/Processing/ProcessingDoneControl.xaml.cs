/*
 * Code-behind for the processing-done control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RalteNia.PhotoTouch.View.Processing
{
    public partial class ProcessingDoneControl : UserControl
    {
        public ProcessingDoneControl()
        {
            InitializeComponent();
        }
    }
}
