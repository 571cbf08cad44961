/*
 * Builds a Xamarin.Forms page whose XAML bindings read from an SA_KPIViewModel made from the
 * SkillMatrics passed in.
 */
using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SA_MonthlyKPI : ContentPage
    {
        public SA_MonthlyKPI(SkillMatrics skillMatrice)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the loaded XAML elements bind to this view model.
            this.BindingContext = new SA_KPIViewModel(skillMatrice);

        }
    }
}
