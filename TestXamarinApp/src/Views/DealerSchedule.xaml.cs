/*
 * Displays a schedule page bound to a new ScheduleViewModel. Two tap handlers react to a tapped
 * appointment in the same way. Each records the appointment's Notes as the current schedule
 * through a new DealersViewModel, then opens the dealer list page through a NavigationService.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Syncfusion.SfSchedule.XForms;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealerSchedule : ContentPage
    {
        public DealerSchedule()
        {
            InitializeComponent();
            BindingContext = new ScheduleViewModel();
        }

        void Handle_MonthInlineAppointmentTapped(object sender, Syncfusion.SfSchedule.XForms.MonthInlineAppointmentTappedEventArgs e)
        {
            ScheduleAppointment appointment = e.Appointment as ScheduleAppointment;

            // A tap without an appointment stops here, so no schedule is recorded and no
            // navigation happens.
            if (e.Appointment == null)
            {
                return;
            }

            var dealersViewModel = new DealersViewModel();
            // Notes is read as an integer id, so "42" becomes 42. Non-numeric text throws
            // FormatException, and a null string gives 0.
            dealersViewModel.AddCurrentSchedule(Convert.ToInt32(appointment.Notes));

            var service = new NavigationService();
            // Location is parsed to an integer the same way, Subject is passed as is, and Notes is
            // parsed again.
            service.NavigateToDealerListPage(Convert.ToInt32(appointment.Location), appointment.Subject, Convert.ToInt32(appointment.Notes));
        }

        void DealerschedulePageView_CellTapped(object sender, Syncfusion.SfSchedule.XForms.CellTappedEventArgs e)
        {
            ScheduleAppointment appointment = e.Appointment as ScheduleAppointment;

            if (e.Appointment == null)
            {
                return;
            }

            var dealersViewModel = new DealersViewModel();
            // These steps match the month inline tap handler, so a cell tap and an inline tap lead
            // to the same page.
            dealersViewModel.AddCurrentSchedule(Convert.ToInt32(appointment.Notes));

            var service = new NavigationService();
            service.NavigateToDealerListPage(Convert.ToInt32(appointment.Location), appointment.Subject, Convert.ToInt32(appointment.Notes));
        }
    }
}
