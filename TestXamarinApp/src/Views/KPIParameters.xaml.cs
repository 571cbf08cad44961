/*
 * Xamarin.Forms page with compiled XAML, bound to a view model built from the SkillMatrics it
 * receives.
 */
using TestXamarinApp.Model;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class KPIParameters : ContentPage
	{
		public KPIParameters(SkillMatrics skill)
		{
			InitializeComponent();
			// Each page instance gets its own view model wrapping the given skill.
			BindingContext = new KPIParametersViewModel(skill);
		}
	}
}
