/*
 * Builds the home page's menu. The constructor wires a tap recognizer to each menu stack, and the
 * handlers either navigate, show an alert or run a sign-in or sign-out step on a view model.
 * Sign-in and sign-out swap their icon and label for an activity indicator while the awaited call
 * runs, then swap them back. The notifications handler checks the network first and shows an alert
 * instead of navigating when offline.
 */
using Microcharts;
using Microcharts.Forms;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using SkiaSharp;
using Syncfusion.SfSchedule.XForms;
using System;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Must run first, because the named stk_, img_, lbl_ and activity elements used below
            // are assigned by InitializeComponent.
            InitializeComponent();

            BackgroundColor = Color.FromHex("#EEEEEE");
            BindingContext = new HomePageViewModel();

            // Each menu stack gets its own recognizer. Note that the stack named stk_reports is
            // the one wired to the charts handler.
            TapGestureRecognizer tap_mySchedule = new TapGestureRecognizer();
            tap_mySchedule.Tapped += mySchedule_Tapped;
            stk_mySchedule.GestureRecognizers.Add(tap_mySchedule);

            TapGestureRecognizer tap_dealerEvaluation = new TapGestureRecognizer();
            tap_dealerEvaluation.Tapped += dealerEvaluation_Tapped;
            stk_dealerEvaluation.GestureRecognizers.Add(tap_dealerEvaluation);

            TapGestureRecognizer tap_charts = new TapGestureRecognizer();
            tap_charts.Tapped += charts_Tapped;
            stk_reports.GestureRecognizers.Add(tap_charts);

            TapGestureRecognizer tap_signIn = new TapGestureRecognizer();
            tap_signIn.Tapped += signIn_TappedAsync;
            stk_signin.GestureRecognizers.Add(tap_signIn);

            TapGestureRecognizer tap_signOut = new TapGestureRecognizer();
            tap_signOut.Tapped += signOut_Tapped;
            stk_signout.GestureRecognizers.Add(tap_signOut);

            TapGestureRecognizer tap_profile = new TapGestureRecognizer();
            tap_profile.Tapped += profile_Tapped;
            stk_profile.GestureRecognizers.Add(tap_profile);
        }

        public void mySchedule_Tapped(object sender, EventArgs e)
        {
            // A new NavigationService is created on each tap, because the page keeps no instance
            // of its own.
            Services.NavigationService nav = new Services.NavigationService();
            nav.NavigateToSchedulePage();
        }

        public void dealerEvaluation_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DealerSchedule() { Title = "My Schedule" });
        }

        public void charts_Tapped(object sender, EventArgs e)
        {
            // The reports entry only shows this alert and never opens a page.
            DisplayAlert("Alert", "Unauthorized Access.", "OK");
        }

        public async void signIn_TappedAsync(object sender, EventArgs e)
        {
            // The icon and label stay hidden and the spinner stays shown until AddSignInDetails
            // completes.
            activity_indic.IsVisible = true;
            img_signin.IsVisible = false;
            lbl_signin.IsVisible = false;

            // This is a separate instance from the view model set as BindingContext in the
            // constructor.
            HomePageViewModel _homePageViewModel = new HomePageViewModel();
            await _homePageViewModel.AddSignInDetails();

            activity_indic.IsVisible = false;
            img_signin.IsVisible = true;
            lbl_signin.IsVisible = true;
        }

        public async void signOut_Tapped(object sender, EventArgs e)
        {
            // addind loading indicator
            img_signout.IsVisible = false;
            lbl_signout.IsVisible = false;
            activity_signout.IsVisible = true;

            HomePageViewModel _homePageViewModel = new HomePageViewModel();
            await _homePageViewModel.AddSignOutDetails();
            // These are restored only after the await, so the spinner stays up for the whole
            // sign-out call.
            img_signout.IsVisible = true;
            lbl_signout.IsVisible = true;
            activity_signout.IsVisible = false;
        }

        public void profile_Tapped(object sender, EventArgs e)
        {
            Services.NavigationService nav = new Services.NavigationService();
            nav.NavigateToLoginProfilePage();
        }

        private void tap_notifications_Tapped(object sender, EventArgs e)
        {
            // Connectivity is checked at tap time, so a tap while offline gets the alert below and
            // no navigation.
            if (CrossConnectivity.Current.IsConnected)
            {
                Services.NavigationService nav = new Services.NavigationService();
                nav.NavigateToNotificationListPage();
            }
            else
            {
                DisplayAlert("OOPs something went wrong", "You might not have a working internet connection. Please check the network connection.", "Ok");
            }
        }
    }
}
