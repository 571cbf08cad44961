/*
 * Lists a dealer for one appointment. getData loads the schedule by id, parses its date, and
 * copies each stored dealer row that matches both the dealer id and the schedule id into a new
 * model carrying the visit's day and short month. The parameterless constructor only resolves the
 * repositories, which leaves AddCurrentSchedule usable; that method hands its work to a new
 * StaffViewModel. The indicator and list visibility flags flip once loading ends, and
 * RefreshCommand reruns the same load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Marks the tapped schedule active and lists the dealer of one appointment under its
    /// schedule.
    /// </summary>
    public class DealersViewModel : INotifyPropertyChanged
    {
        IDealerRepository _dealerRepository;
        IScheduleRepository _scheduleRepository;
        /// <summary>
        /// Set only by the two-argument constructor; with the parameterless one they stay 0 and no
        /// load starts.
        /// </summary>
        long dealerId, scheduleId;
        List<DEModel> _dealerModel;
        bool _isRefreshing, _indicVisible = true, _listVisible;

        public List<DEModel> DealerModel
        {
            get { return _dealerModel; }
            set { _dealerModel = value; OnPropertyChanged(); }
        }
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { _isRefreshing = value; OnPropertyChanged(); }
        }
        public bool IndicVisible
        {
            get { return _indicVisible; }
            set { _indicVisible = value; OnPropertyChanged(); }
        }
        public bool ListVisible
        {
            get { return _listVisible; }
            set { _listVisible = value; OnPropertyChanged(); }
        }

        public DealersViewModel()
        {
            Initialize();
        }

        public DealersViewModel(long dealerId, long scheduleId)
        {
            Initialize();
            this.dealerId = dealerId;
            this.scheduleId = scheduleId;
            getData();
        }

        /// <summary>
        /// Marks the rows of the given schedule "Active" and clears the mark on every other row.
        /// </summary>
        public void AddCurrentSchedule(int scheduleId)
        {
            new StaffViewModel().AddCurrentSchedule(scheduleId);
        }

        /// <summary>
        /// Lists the stored dealer rows of this dealer and schedule, dated by the schedule's visit.
        /// </summary>
        public async void getData()
        {
            var schedule = await _scheduleRepository.GetById(scheduleId);
            // The stored date must be exactly day-month-year with dashes, or ParseExact throws.
            // Day 5 of month 3 gives ScheduleDay "05" and ScheduleMonth "Mar".
            var date = DateTime.ParseExact(schedule.SheduleDate, "dd-MM-yyyy", CultureInfo.InvariantCulture);
            var dealers = await _dealerRepository.Get();
            // Copies each match into a new model, so the visit's day and month can be attached
            // without changing the stored rows.
            DealerModel = dealers.Where(x => x.DealerId == dealerId && x.ScheduleId == scheduleId).Select(x => new DEModel
            {
                Id = x.Id,
                DealerId = x.DealerId,
                ScheduleId = x.ScheduleId,
                DealerName = x.DealerName,
                DealerCode = x.DealerCode,
                DealerCity = x.DealerCity,
                ScheduleDay = date.ToString("dd"),
                ScheduleMonth = date.ToString("MMM", CultureInfo.InvariantCulture),
                evaluationDone = x.evaluationDone
            }).ToList();
            // Stops the refresh spinner, hides the busy indicator and shows the list, the reverse
            // of the start-up flags.
            IsRefreshing = false;
            IndicVisible = false;
            ListVisible = true;
        }

        public Command RefreshCommand
        {
            get { return new Command(getData); }
        }

        public Command HomeCommand
        {
            get
            {
                return new Command(() =>
                {
                    NavigationService navigationService = new NavigationService();
                    navigationService.NavigateToSecondPage();
                });
            }
        }

        /// <summary>
        /// Resolves both repositories from the registered iMyInterface; each constructor calls this
        /// first.
        /// </summary>
        void Initialize()
        {
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _dealerRepository = myInterface.dealerRepository();
            _scheduleRepository = myInterface.scheduleRepository();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
