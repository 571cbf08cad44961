/*
 * Code-behind for a compiled XAML page that loads its markup, then binds it to a new
 * ProfileViewModel instance.
 */
using TestXamarinApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyLeavePage : ContentPage
    {
        public ApplyLeavePage()
        {
            InitializeComponent();

            BindingContext = new ProfileViewModel();
        }
    }
}
