/*
 * Exposes schedule data and commands for a user page. The constructor resolves the schedule
 * repository through DependencyService and registers this instance for the argument-less "hi"
 * message. RefreshCommand fetches the schedule list from that repository asynchronously. The users
 * and meetings properties raise PropertyChanged on assignment so bindings update.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Plugin.Connectivity;
using Syncfusion.SfSchedule.XForms;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using Xamarin.Forms;


namespace TestXamarinApp.ViewModels
{
    public class UserViewModel : INotifyPropertyChanged
    {
        private readonly IScheduleRepository _scheduleRepository;
        private readonly IDealerRepository _dealerRepository;
        private readonly IEmployeeRepository _employeeRepository;

        /// <summary>
        /// Created up front so that bindings to meetings receive an empty collection instead of
        /// null before any assignment.
        /// </summary>
        private ScheduleAppointmentCollection _schedulelist = new ScheduleAppointmentCollection();
        private List<Schedule> _scheduleModels;
        private List<DealerModel> _dealerModels;
        private List<EmployeeModel> _empModels;

        public List<Schedule> users
        {
            get => _scheduleModels;
            set
            {
                _scheduleModels = value;
                OnPropertyChanged(nameof(users));
            }
        }

        public ScheduleAppointmentCollection meetings
        {
            get => _schedulelist;
            set
            {
                _schedulelist = value;
                OnPropertyChanged(nameof(meetings));
            }
        }

        public string UserFirstName { get; set; }

        public string UserLastName { get; set; }


        /// <summary>
        /// Each read yields a new Command, and the repository fetch runs only when the command
        /// executes.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () =>
        {
            var list = await _scheduleRepository.Get();

            foreach (var schedule in list)
            {

            }
        });

        public ICommand GetDealers => new Command(async () =>
        {

        });

        public ICommand AddUser => new Command(async () =>
        {
        });

        /// <summary>
        /// DisplayAlert's task completes when the dialog is dismissed, so the command's task stays
        /// pending until the user taps Ok.
        /// </summary>
        public Command alert => new Command(async () =>
        {
            await Application.Current.MainPage.DisplayAlert("title", "body", "Ok");
        });

        public UserViewModel()
        {
            _scheduleRepository = DependencyService.Get<iMyInterface>().scheduleRepository();
            // Subscribes with no argument type, so it matches only "hi" sends from UserViewModel
            // that carry no argument. The string-argument "hi" subscription in AlertMessageService
            // is a separate registration and receives none of these messages.
            MessagingCenter.Subscribe<UserViewModel>(this, "hi", (Sender) => {
            });
            
        }


        public event PropertyChangedEventHandler PropertyChanged;

        // Event to update whenever entities changed
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
