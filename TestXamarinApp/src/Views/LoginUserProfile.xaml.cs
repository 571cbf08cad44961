/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML, binds it to a new
 * ProfileViewModel and clears any list selection as soon as it happens.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TestXamarinApp.ViewModels;

namespace TestXamarinApp.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class LoginUserProfile : ContentPage
	{
		public void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below fires this event again with a null item, and this
			// return ends that second pass.
			if (e.SelectedItem == null) return;
			var lstView = (sender as ListView);
			lstView.SelectedItem = null;  // unselect the item
		}

		public LoginUserProfile()
		{
				InitializeComponent();
			this.BindingContext = new ProfileViewModel();
		}
	}
}
