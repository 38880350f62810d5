
/*
 * Code-behind for a Xamarin.Forms page whose layout lives in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterSavingTipsPage : ContentPage
    {
        public WaterSavingTipsPage()
        {
            // Builds the XAML-declared controls; without it the page stays empty.
            InitializeComponent();
        }
    }
}
