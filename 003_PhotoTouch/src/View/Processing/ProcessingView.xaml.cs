/*
 * Code-behind for the processing page; only loads its XAML-defined layout.
 */
namespace RalteNia.PhotoTouch.View.Processing
{
    using Microsoft.Phone.Controls;

    public partial class ProcessingView : PhoneApplicationPage
    {
        public ProcessingView()
        {
            InitializeComponent();
        }
    }
}
