/*
 * Shows the questions for one skill matrix through a view model built from it, and keeps the last
 * tapped question.
 */
using TestXamarinApp.ViewModels;
using TestXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class evaluationQuestions : ContentPage
	{
        Model.Questions selectedQuestion;
           
		public evaluationQuestions (Model.SkillMatrics skillMatrics)
		{
			InitializeComponent ();
             BindingContext = new EvaluationQuestionViewModel(skillMatrics);
		}

        void lst_questions_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // A tap with no item is ignored, so the previous selection stays in place.
            if (e.Item == null)
            {
                return;
            }

            // The question is kept here, and then the list's selection is cleared so the row does
            // not stay highlighted.
            selectedQuestion = (TestXamarinApp.Model.Questions)e.Item;

            ((ListView)sender).SelectedItem = null;
        }
               
      
	}
}
