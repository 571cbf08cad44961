/*
 * Shows one notification's details by binding the page to a view model built from it, and opens
 * the attached item's upload address in the browser when tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsDetailPage : ContentPage
    {
        public NotificationsDetailPage(Model.NotificationsModel notifications)
        {
            InitializeComponent();
            BindingContext = new ViewModels.NotificationDetailViewModel(notifications);

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The label text is appended unchanged to the upload folder address, so an empty label
            // yields just the folder address.
            var url = "http://uploads.example/Uploads/" + lbl_AttachedItem.Text;
            CrossShare.Current.OpenBrowser(url);
        }
    }
}
