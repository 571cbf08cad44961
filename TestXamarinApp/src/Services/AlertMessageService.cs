using System;
using System.Security.Cryptography.X509Certificates;
using TestXamarinApp.Interfaces;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;

namespace TestXamarinApp.Services
{
    class AlertMessageService : IAlertMessageService
    {
        public void alert(string body)
        {
            // Shows body, then the string sent with each later UserViewModel "hi" message. Only
            // sends that carry a string argument match; a new call replaces the earlier handler.
            Application.Current.MainPage.DisplayAlert("Alert", body, "ok");
            MessagingCenter.Unsubscribe<UserViewModel, string>(this, "hi");
            MessagingCenter.Subscribe<UserViewModel, string>(this, "hi", (s, a) => {
                Application.Current.MainPage.DisplayAlert("Alert",a,"ok");
            });
        }

        public void sendAlert(string body)
        {
            
        }
    }
}
