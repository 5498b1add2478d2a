/*
 * User control whose code-behind only loads its XAML-defined content.
 */
namespace RalteNia.PhotoTouch.View.Processing
{
    using System.Windows.Controls;

    public partial class ProcessingProgressControl : UserControl
    {
        public ProcessingProgressControl()
        {
            this.InitializeComponent();
        }
    }
}
