/*
 * Shows a dealer evaluation question list whose bindings come from a DealersProfileViewModel built
 * from the given dealer and skill parameters; tapped rows are cleared so none stays selected.
 */
using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class dealerEvaluationQuestion : ContentPage
    {
        public dealerEvaluationQuestion(DEModel dealer, DealerSkillParameters dealerSkill)
        {
            InitializeComponent();
            // Set after InitializeComponent so every element the XAML created inherits this
            // context.
            this.BindingContext = new DealersProfileViewModel(dealer, dealerSkill);
        }

        private void lst_questions_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // don't do anything if we just de-selected the row
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null; // de-select the row
        }

        private void answer_Toggled(object sender, ToggledEventArgs e)
        {
            var question = (sender as Switch).BindingContext;
        }
    }
}
