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
            // Shows the string sent with a UserViewModel "hi" message. Only sends that carry a
            // string argument match.
            MessagingCenter.Subscribe<UserViewModel, string>(this, "hi", (s, a) => {
                Application.Current.MainPage.DisplayAlert("Alert",a,"ok");
            });
        }

        public void sendAlert(string body)
        {
            
        }
    }
}
