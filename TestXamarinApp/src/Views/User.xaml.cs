/*
 * Code-behind for a compiled XAML page; the constructor builds the controls and binds them to a
 * new UserViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TestXamarinApp.ViewModels;

namespace TestXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class User : ContentPage
	{
		public User ()
		{
			InitializeComponent ();
			// Each page instance gets its own fresh view model.
			BindingContext = new UserViewModel();
		}
	}
}
