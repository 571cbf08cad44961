/*
 * Shows a dealer list whose items come from a DealersViewModel built from the dealer and schedule
 * ids. Tapping a dealer either alerts that its evaluation is done or opens its profile page, then
 * clears the selection.
 */
using System;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealerList : ContentPage
    {
        long DealerId;
        public DealerList(long id,long ScheduleId)
        {
            InitializeComponent();
            DealerId = id;
            BindingContext = new DealersViewModel(DealerId,ScheduleId);
        }
        private async void Initialize(){
            await getDependency();
        }
        private async System.Threading.Tasks.Task getDependency(){
            var instance = DependencyService.Get<iMyInterface>(DependencyFetchTarget.GlobalInstance);
        }

        void list_dealerList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this handler again with null, and returning
            // here stops that second pass from acting.
            if (e.SelectedItem == null) return;

            Initialize();
            var dealer = e.SelectedItem as DEModel;
            // Only the exact value "Y" blocks navigation; any other value, including null, opens
            // the profile page.
            if(dealer.evaluationDone =="Y")
            {
                DisplayAlert("Alert", "Evaluation Already Done.", "OK");
            }
            else
            {
                NavigationService navigationService = new NavigationService();
                navigationService.NavigateToDealerProfilePage(dealer);
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
