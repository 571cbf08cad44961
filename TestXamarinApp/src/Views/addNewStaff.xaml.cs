/*
 * Sets up a page for adding staff under one dealer, limiting the joining-date picker to dates from
 * 2000 onward, defaulting it to now, and binding a view model built from the dealer id.
 */
using System;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class addNewStaff : ContentPage
    {
        public addNewStaff(int dealerId)
        {
            // Must run first, because it creates the XAML-named date_joiningDate that the next
            // lines configure.
            InitializeComponent();
            date_joiningDate.MinimumDate = new System.DateTime(2000, 1, 1);
            date_joiningDate.Date = System.DateTime.Now;
            this.BindingContext = new StaffViewModel(dealerId);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }
    }
}
