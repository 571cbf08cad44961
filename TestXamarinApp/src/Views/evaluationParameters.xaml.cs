/*
 * Shows a list of skill items: picking the item with Id 1 shows an alert, and picking any other
 * opens an evaluationQuestions page for that skill, titled with its name. The selection is then
 * cleared, and the submit button only starts the activity indicator.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using TestXamarinApp.Model;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class evaluationParameters : ContentPage
    {
        public evaluationParameters()
        {
            InitializeComponent();

        }

        void lst_evalParameters_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item, and
            // this return ends that second call.
            if (e.SelectedItem == null) return;
            if (((SkillMatrics)e.SelectedItem).Id == 1)
            {
                DisplayAlert("alert", "Evaluation Done", "Ok");
            }
            else
            {
                var skill = e.SelectedItem as SkillMatrics;

                evaluationQuestions objEvaluationQuestions = new evaluationQuestions(skill) { Title = skill.Name};
                Navigation.PushAsync(objEvaluationQuestions);
            }
            ((ListView)sender).SelectedItem = null;
        }

        private void btn_submit_Clicked(object sender, EventArgs e)
        {
            activity.IsRunning = true;
        }

    }
}
