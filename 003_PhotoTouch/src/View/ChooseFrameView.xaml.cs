/*
 * Code-behind for the frame-choosing page; only loads its XAML-defined layout.
 */
namespace RalteNia.PhotoTouch.View
{
    using Microsoft.Phone.Controls;
    
    public partial class ChooseFrameView : PhoneApplicationPage
    {
        public ChooseFrameView()
        {
            InitializeComponent();
        }
    }
}
