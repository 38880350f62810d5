using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views.Consumer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerDetails : ContentPage
    {
    }
}
