/*
 * Code-behind for the image-choosing page; it only loads its XAML markup.
 */
using Microsoft.Phone.Controls;

namespace RalteNia.PhotoTouch.View
{
    public partial class ChooseImagesView : PhoneApplicationPage
    {
        public ChooseImagesView()
        {
            InitializeComponent();
        }
    }
}
