/*
 * Phone page whose code-behind only loads its XAML-defined content.
 */
namespace RalteNia.PhotoTouch.View
{
    using System.Windows;
    using Microsoft.Phone.Controls;

    public partial class MainView : PhoneApplicationPage
    {      
        // Constructor
        public MainView()
        {
            this.InitializeComponent();
        }
    }
}
