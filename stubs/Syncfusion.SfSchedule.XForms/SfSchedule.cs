// Stands in for Syncfusion.SfSchedule.XForms: the schedule view and its appointments as the app uses them.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public enum ScheduleView { DayView, WeekView, WorkWeekView, MonthView, TimelineView }

    public class AppointmentStyle
    {
        public Color SelectionBorderColor { get; set; }
    }

    public class ScheduleAppointment
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsAllDay { get; set; }
        public string Subject { get; set; }
        public string Notes { get; set; }
        public string Location { get; set; }
        public Color Color { get; set; }
        public double MinHeight { get; set; }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment>
    {
    }

    public class CellTappedEventArgs : EventArgs
    {
        public object Appointment { get; set; }
    }

    public class MonthInlineAppointmentTappedEventArgs : EventArgs
    {
        public object Appointment { get; set; }
    }

    public class SfSchedule : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfSchedule));

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// A plain property here, so a binding cannot set it; Syncfusion's SfSchedule backs
        /// ScheduleView with a bindable property.
        /// </summary>
        public ScheduleView ScheduleView { get; set; }
        public bool ShowAppointmentsInline { get; set; }
        public AppointmentStyle AppointmentStyle { get; set; }

        public event EventHandler<CellTappedEventArgs> CellTapped;
        /// <summary>
        /// Nothing in this stub raises this event.
        /// </summary>
        public event EventHandler<MonthInlineAppointmentTappedEventArgs> MonthInlineAppointmentTapped;

        public void SendCellTapped(ScheduleAppointment appointment) =>
            CellTapped?.Invoke(this, new CellTappedEventArgs { Appointment = appointment });
    }
}
