/*
 * Shows a popup where the user picks a last working day. On SAVE, it passes that day with the
 * staff code and dealer details to StaffViewModel.removeStaff and then closes.
 */
using TestXamarinApp.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
	public class popupLastDate : Rg.Plugins.Popup.Pages.PopupPage
	{
		public popupLastDate (string code, int dealerId, string dealerName)
		{
			this.BackgroundColor = Color.Transparent;
			Label header_message = new Label { Text = "Enter Last Working Day", TextColor = Color.White };
			DatePicker date = new DatePicker ();
			Button btn = new Button { Text = "SAVE", HorizontalOptions=LayoutOptions.Center, BackgroundColor=Color.FromHex("#d30016"), TextColor=Color.White };

			StackLayout stackLayout = new StackLayout {
				Padding = 20,
				Spacing=7,
				BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Children ={header_message, date, btn }
			};

			btn.Clicked += delegate {
				var staffViewModel = new StaffViewModel();
				// The picked date is sent as dd-MM-yyyy text, so day and month are always two
				// digits.
				staffViewModel.removeStaff(code, dealerId, dealerName, date.Date.ToString("dd-MM-yyyy"));
				Navigation.PopPopupAsync();
			};

			// Tapping outside the gray card closes the popup without calling removeStaff.
			this.BackgroundClicked += delegate {
				Navigation.PopPopupAsync ();
			};

			this.Content = stackLayout;
		}
	}
}
