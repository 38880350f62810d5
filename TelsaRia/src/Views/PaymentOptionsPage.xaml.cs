/*
 * Xamarin.Forms page code-behind; its content comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentOptionsPage : ContentPage
    {
        public PaymentOptionsPage()
        {
            // Without this call the page shows none of its XAML content.
            InitializeComponent();
        }
    }
}
