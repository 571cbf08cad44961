/*
 * Starts the app on a navigation page whose root is the login page.
 */
using TestXamarinApp.Views;
using Xamarin.Forms;

namespace TestXamarinApp
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new LoginPage() { Title = "Login" });
        }
    }
}
