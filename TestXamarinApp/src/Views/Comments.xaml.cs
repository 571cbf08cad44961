/*
 * Code-behind for a XAML page that builds its controls and binds them to a comments view model
 * made from the given dealer and skill data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Comments : ContentPage {
		
		public Comments (TestXamarinApp.Model.DEModel dealer,TestXamarinApp.Model.DealerSkillParameters dealerSkill) {
            InitializeComponent ();
            // Both constructor arguments go straight to the view model, and the page keeps no
            // reference to them itself.
            this.BindingContext = new TestXamarinApp.ViewModels.DECommentsViewModel(dealer,dealerSkill);
        }
	}
}
