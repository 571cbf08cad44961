/*
 * Shows notifications from a NotificationsViewModel; tapping one opens its detail page and then
 * clears the selection.
 */
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsListPage : ContentPage
    {
        public NotificationsListPage()
        {
            InitializeComponent();
            BindingContext = new NotificationsViewModel();
        }

        void list_Notifications_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, which this guard
            // ignores.
            if (e.SelectedItem == null)
            {
                return;
            }
            // The as cast yields null for items that are not a NotificationsModel.
            NotificationsModel notification = e.SelectedItem as NotificationsModel;
            NavigationService navigationService = new NavigationService();
            navigationService.NavigateToNotificationDetailPage(notification);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
