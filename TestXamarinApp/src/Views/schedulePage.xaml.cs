/*
 * Shows the qualification schedule bound to a fresh ScheduleViewModel and opens a schedule's
 * details when the user taps an appointment. Both tap handlers do the same work: they read the
 * tapped appointment, record the integer in its Notes as the current schedule through a new
 * StaffViewModel, then navigate with Location as an integer id and Subject as the title.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Syncfusion.SfSchedule.XForms;
using TestXamarinApp.Interfaces;
using TestXamarinApp.ViewModels;

namespace TestXamarinApp.Views
{
    /// <summary>
    /// View for Schedule of the Qualification
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class schedulePage : ContentPage
    {
        public ScheduleViewModel viewModel;

        /// <summary> Syncfusion schedule app.</summary>
        public ScheduleAppointmentCollection scheduleAppointments = new ScheduleAppointmentCollection();
        public ScheduleAppointment schedule = new ScheduleAppointment();
        public ObservableCollection<MeetingsModel> meetingsModels = new ObservableCollection<MeetingsModel>();
        public List<Schedule> schedules = new List<Schedule>();


        IScheduleRepository _scheduleRepository;
        /// <summary>
        /// Constructor to intilize and bind the view model to view
        /// </summary> 
        public schedulePage()
        {
            InitializeComponent();            
            // The XAML bindings resolve against this view model, which is set once and never
            // replaced.
            BindingContext = new ScheduleViewModel();

        }

        private void Handle_MonthInlineAppointmentTapped(object sender, MonthInlineAppointmentTappedEventArgs e)
        {
            var appointment = e.Appointment as ScheduleAppointment;
            // A tap on an empty part of the month view carries no appointment, so nothing happens.
            if (e.Appointment == null)
                return;
            var staff = new StaffViewModel();
            // Notes and Location must hold integer text; Convert.ToInt32 throws FormatException
            // otherwise.
            staff.AddCurrentSchedule(Convert.ToInt32(appointment.Notes));
            var navigationService = new NavigationService();
            navigationService.NavigateToScheduleDetails(Convert.ToInt32(appointment.Location), appointment.Subject);
        }

        private void schedulePageView_CellTapped(object sender, CellTappedEventArgs e)
        {
            var appointment = e.Appointment as ScheduleAppointment;
            // A cell tap with no appointment ends the handler, so only taps on an appointment
            // navigate.
            if (e.Appointment == null)
                return;
            var staff = new StaffViewModel();
            staff.AddCurrentSchedule(Convert.ToInt32(appointment.Notes));
            var navigationService = new NavigationService();
            navigationService.NavigateToScheduleDetails(Convert.ToInt32(appointment.Location), appointment.Subject);
        }

       
    }
}
