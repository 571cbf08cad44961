/*
 * Holds the data that employee and dealer views bind to: employee and user lists, the selected
 * employee, and dealer skill parameters and dealer questions that are built in memory. The
 * constructor resolves the employee repository through DependencyService and then fills the fixed
 * collections. Post, Put and Delete each create a fresh EmployeesServices and send whichever
 * employee is selected when the command runs. Properties with setters raise PropertyChanged
 * through OnPropertyChanged, while the getter-only collections are replaced without any
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by InitializeDataAsync from the factory method of the platform service that
        /// DependencyService resolves.
        /// </summary>
        private IEmployeeRepository _employeeRepository;
        private ObservableCollection<Users> users;
        private ObservableCollection<Questions> _questions;
        private ObservableCollection<SkillMatrics> _skillMatrics;
        private  ObservableCollection<DealerSkillParameters> _dealerSkillParameters;
        private ObservableCollection<DealerQuestions> _dealerQuestions;
        private ObservableCollection<Users> _users;
        public bool answer = false;
        /// <summary>
        /// Each assignment raises a change notification, so bound views reload the whole
        /// collection. Adding or removing items inside the collection is reported by
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Users> Users
        {
            get => _users;

            set
            {
                _users = value;

                OnPropertyChanged(nameof(Users));
            }
        }

        private List<Employee> _employeesList;
        public List<Employee> EmployeeList
        {
            get => _employeesList;

            set
            {
                _employeesList = value;
                OnPropertyChanged(nameof(EmployeeList));
            }
        }

        public ObservableCollection<Users> usersList
        {
            get => users;
           
        }

        public ObservableCollection<Questions> questionsList
        {
            get => _questions;

            set
            {
                _questions = value;

                OnPropertyChanged(nameof(questionsList));
            }
        }

        /// <summary>
        /// There is no setter, and getSkillMatrice assigns the field without raising
        /// PropertyChanged, so bound views see the collection that the constructor created.
        /// </summary>
        public ObservableCollection<SkillMatrics> SkillMatrices
        {
            get => _skillMatrics;
            
        }

        public ObservableCollection<DealerSkillParameters> DealerSkillParameters
        {
            get => _dealerSkillParameters;

        }

        public ObservableCollection<DealerQuestions> DealerQuestions
        {
            get => _dealerQuestions;

        }
        /// <summary>
        /// Starts as an empty Employee so the commands below have an object to send before the
        /// setter is first used.
        /// </summary>
        private Employee _selectedEmployee = new Employee();
        public Employee SelectedEmployee
        {
            get => _selectedEmployee;
            set
            {
                _selectedEmployee = value;
                OnPropertyChanged(nameof(SelectedEmployee));
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. The lambda reads _selectedEmployee when
        /// it executes, so it posts the employee selected at execution time, not the one selected
        /// at binding time.
        /// </summary>
        public Command PostCommand => new Command(async () =>
        {
            EmployeesServices EmpServices = new EmployeesServices();
            
            await EmpServices.PostEmployeeAsync(_selectedEmployee);
           
        });


        public Command PutCommand => new Command( async () =>
        {
            EmployeesServices EmpServices = new EmployeesServices();
            // The Id comes from the same object that is sent as the body, so the key and the
            // payload always refer to one employee.
            await EmpServices.PutEmployeeAsync(_selectedEmployee.Id, _selectedEmployee);

            
        });


        public Command DeleteCommand => new Command(async () =>
        {
            EmployeesServices EmpServices = new EmployeesServices();
            await EmpServices.DeleteEmployeeAsync(_selectedEmployee.Id, _selectedEmployee);
        });

        public void getQuestions()
        {
            // Leaves the collection empty, so questionsList starts as this empty instance.
            _questions = new ObservableCollection<Questions>();

        }

        public void getSkillMatrice()
        {
            _skillMatrics = new ObservableCollection<SkillMatrics>();
        }

        /// <summary>
        /// Builds a new collection on every call, so repeated calls never duplicate entries. It
        /// holds six fixed parameters with Ids 1 to 6 in display order; the first uses the ok image
        /// and the other five share the minus image.
        /// </summary>
        public  void getDealerSkillParameters() {
            _dealerSkillParameters = new ObservableCollection<DealerSkillParameters>();
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 1, Name = "GLMS Usage & Registration" , StatusImg = "ok.png"});
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 2, Name = "Manpower - Availability", StatusImg = "minus.png" });
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 3, Name = "Dealership Performance & MIS" , StatusImg = "minus.png" });
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 4, Name = "Customer Satisfaction Measurement" , StatusImg = "minus.png" });
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 5, Name = "Monthly KPI - Sales" , StatusImg = "minus.png" });
            _dealerSkillParameters.Add(new Model.DealerSkillParameters { Id = 6, Name = "Comments" , StatusImg = "minus.png" });
        }
        public void getDealerQuestions()
        {
            // Four fixed questions, each starting unanswered with Answer set to false.
            _dealerQuestions = new ObservableCollection<DealerQuestions>();
            _dealerQuestions.Add(new Model.DealerQuestions { Id = 1, Question = "GLMS is Operational" ,Answer = false });
            _dealerQuestions.Add(new Model.DealerQuestions { Id = 2, Question = "Manpower Registration", Answer = false });
            _dealerQuestions.Add(new Model.DealerQuestions { Id = 3, Question = "GLMS and DMS is sync with correct Manpower details", Answer = false });
            _dealerQuestions.Add(new Model.DealerQuestions { Id = 4, Question = "Process of appearing for Drabetix Online course is followed", Answer = false });
        }
        public MainViewModel()
        {
            // Its body contains no await, so it runs to completion synchronously and the
            // repository is set before the lists below are built.
            InitializeDataAsync();
            getQuestions();
            getSkillMatrice();
            getDealerSkillParameters();
            getDealerQuestions();
        }

        private async Task InitializeDataAsync()
        {
            // Resolves the platform registration of iMyInterface; the repository comes from that
            // object's factory method.
            iMyInterface myinterface = DependencyService.Get<iMyInterface>();

            _employeeRepository = myinterface.employeeRepository();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        // Event to update whenever entities changed
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The null-conditional call does nothing when no view has subscribed. Callers here
            // pass nameof explicitly rather than relying on CallerMemberName.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
