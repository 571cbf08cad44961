/*
 * Content page built from compiled XAML; one constructor binds the page to a supplied main view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using TestXamarinApp.ViewModels;

namespace TestXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewMela : ContentPage
	{
		public NewMela ()
		{
			InitializeComponent ();
		}
        public NewMela(MainViewModel mainViewModel)
        {
            InitializeComponent();
            // The parameterless constructor skips this step, so a page built that way gets no
            // binding source from this code.
            BindingContext = mainViewModel;
        }

    }
}
