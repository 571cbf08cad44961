/*
 * Shows a dealer's profile bound to a view model built from that dealer; tapping a parameter in
 * the list opens the evaluation page for that dealer and parameter, then clears the selection.
 */
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class dealerProfile : ContentPage
    {
        private DEModel Dealer;
        public dealerProfile(DEModel dealer)
        {
			InitializeComponent ();
            Dealer = dealer;
            BindingContext = new DealersProfileViewModel(Dealer);
        }

        private void lst_evalParameters_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises ItemSelected again with null, and this return
            // keeps that second event from navigating.
            if (e.SelectedItem == null)
                return;

            var item = (DealerSkillParameters)e.SelectedItem;
            var navigationService = new NavigationService();
            navigationService.NavigateToDealerEvaluationPage(Dealer, item);
            ((ListView)sender).SelectedItem = null;
        }
	}
}
