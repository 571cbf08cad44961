/*
 * Page that wraps the given dealer and skill parameters in a new view model and uses it as the
 * binding source for its XAML.
 */
using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlyKPIs : ContentPage
    {
        public MonthlyKPIs(DEModel dealer, DealerSkillParameters dealerSkill)
        {
            InitializeComponent();
            // Every page instance gets its own view model, built from both constructor arguments.
            BindingContext = new MonthlyKPIViewModel(dealer , dealerSkill);
        }
    }
}
