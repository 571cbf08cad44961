namespace TestXamarinApp.Views
{
	using global::Xamarin.Forms.Internals;
	using global::Xamarin.Forms;
	using global::Xamarin.Forms.Xaml;
	using global::Xamarin.Forms.Xaml.Internals;

	using TestXamarinApp.Model;
	using TestXamarinApp.ViewModels;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JC_MonthlyKPI: global::Xamarin.Forms.ContentPage
	{
		public JC_MonthlyKPI(SkillMatrics skillMatrics)
		{
			InitializeComponent ();
			// The XAML binds by exact property names like serviveQualityComplaintRate, so this
			// view model must keep those spellings.
			BindingContext = new JC_KPIViewModel(skillMatrics);
		}
	}
}
