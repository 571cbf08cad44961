/*
 * Shows a page whose compiled XAML layout is bound to a view model built from the SkillMatrics
 * object passed to the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;


namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CRM_MonthlyKPI : ContentPage
    {
        public CRM_MonthlyKPI(SkillMatrics skillMatrics)
        {
            InitializeComponent();

            // Bindings declared in the page's XAML resolve against this view model.
            this.BindingContext = new CRM_KPIViewModel(skillMatrics);
        }
    }
}
