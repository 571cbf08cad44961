/*
 * Shows a compiled XAML page whose bindings read from a JC_KPIViewModel built from the given
 * SkillMatrics.
 */
using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JC_MonthlyKPI : ContentPage
	{
		public JC_MonthlyKPI(SkillMatrics skillMatrics)
		{
			InitializeComponent ();
			// Each new page builds its own view model from the caller's skillMatrics.
			BindingContext = new JC_KPIViewModel(skillMatrics);
		}
	}
}
