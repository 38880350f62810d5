/*
 * Code-behind for a content page whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            // Loads the XAML-declared controls, which must happen before any are accessed.
            InitializeComponent();
        }
    }
}
