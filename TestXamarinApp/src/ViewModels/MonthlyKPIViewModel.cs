/*
 * Loads the monthly KPI figures stored for one dealer and schedule into eight bindable text
 * properties. On save it first checks that every figure is filled, then updates the loaded row or
 * adds a new one. After storing, it gives the dealer's parameter the checked status image and
 * returns to the dealer profile. The loaded row is shared between getData and SaveCommand, and
 * whether it is set decides update or add. Figures are kept as strings, and validate checks only
 * that they are not blank.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Backs the dealer's monthly sales figures for its schedule: shows any stored ones, saves or
    /// updates them and marks the parameter done.
    /// </summary>
    public class MonthlyKPIViewModel : INotifyPropertyChanged
    {
        IDEKPIMonthlyRepository _dEKPIMonthlyRepository;
        IDESkillParametersRepository _dESkillParametersRepository;
        ILoginRepository _loginRepository;
        DEModel dealer;
        DealerSkillParameters skill;
        /// <summary>
        /// The stored figures, null until saved once.
        /// </summary>
        DEKPIMonthly kpi;

        /// <summary>
        /// Auto-properties with no change event, so values set by getData reach the page only
        /// through the refresh there. Their names differ from the row's fields: per_TestRide maps
        /// to TestRide, tot_Retail to Retail and avg_SalesCar to AverageSalesPerCar.
        /// </summary>
        public string newEnquiries { get; set; }
        public string per_TestRide { get; set; }
        public string per_Conversion { get; set; }
        public string tot_Retail { get; set; }
        public string per_FinancePenetration { get; set; }
        public string per_InsurancePenetration { get; set; }
        public string avg_SalesCar { get; set; }
        public string per_Lost { get; set; }

        public MonthlyKPIViewModel(DEModel dealer, DealerSkillParameters skill)
        {
            // Must run before getData, which reads the KPI repository through the field set here.
            Initialize();
            this.dealer = dealer;
            this.skill = skill;
            getData();
        }

        public async void getData()
        {
            // Only the first row matching both the dealer and the schedule is used; with none, kpi
            // stays null and the properties are unchanged.
            kpi = (await _dEKPIMonthlyRepository.Get()).FirstOrDefault(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId);
            if (kpi != null)
            {
                newEnquiries = kpi.NewEnquiries;
                per_TestRide = kpi.TestRide;
                per_Conversion = kpi.Conversion;
                tot_Retail = kpi.Retail;
                per_FinancePenetration = kpi.FinancePenetration;
                per_InsurancePenetration = kpi.InsurancePenetration;
                avg_SalesCar = kpi.AverageSalesPerCar;
                per_Lost = kpi.Lost;
                // An empty name refreshes every binding.
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Returns the alert for the first blank figure in screen order, or one general alert when
        /// all are blank; null when every figure is filled. Whitespace counts as blank.
        /// </summary>
        string validate()
        {
            var figures = new[] { newEnquiries, per_Conversion, per_TestRide, per_Lost, tot_Retail, per_FinancePenetration, per_InsurancePenetration, avg_SalesCar };
            // The all-blank check comes first, so an untouched form gets one general alert instead
            // of one naming New Enquiries.
            if (figures.All(string.IsNullOrWhiteSpace))
                return "Please Enter Monthly KPI Details.";
            // For example, if only per_Lost and tot_Retail are blank, the next three checks pass
            // and "Percentage Lost is required." is returned.
            if (string.IsNullOrWhiteSpace(newEnquiries))
                return "New Enquiries is required.";
            if (string.IsNullOrWhiteSpace(per_Conversion))
                return "Percentage Conversion is required.";
            if (string.IsNullOrWhiteSpace(per_TestRide))
                return "Percentage Test Ride is required.";
            if (string.IsNullOrWhiteSpace(per_Lost))
                return "Percentage Lost is required.";
            if (string.IsNullOrWhiteSpace(tot_Retail))
                return "Total Retail is required.";
            if (string.IsNullOrWhiteSpace(per_FinancePenetration))
                return "Percentage Finance Penetration is required.";
            if (string.IsNullOrWhiteSpace(per_InsurancePenetration))
                return "Percentage Insurance Penetration is required.";
            if (string.IsNullOrWhiteSpace(avg_SalesCar))
                return "Average Accessories Sales Per Car is required.";
            return null;
        }

        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // A non-null message stops the save before anything is stored, and the entries
                    // stay on the page for correction.
                    var message = validate();
                    if (message != null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", message, "OK");
                        return;
                    }
                    // Taken before the next line fills the field, because after it kpi is never
                    // null.
                    bool update = kpi != null;
                    kpi = kpi ?? new DEKPIMonthly() { DealerId = dealer.DealerId, ScheduleId = dealer.ScheduleId };
                    // Needs at least one stored login row, since indexing an empty list throws.
                    kpi.TrainnerId = (await _loginRepository.Get())[0].userID;
                    kpi.NewEnquiries = newEnquiries;
                    kpi.TestRide = per_TestRide;
                    kpi.Conversion = per_Conversion;
                    kpi.Retail = tot_Retail;
                    kpi.FinancePenetration = per_FinancePenetration;
                    kpi.InsurancePenetration = per_InsurancePenetration;
                    kpi.AverageSalesPerCar = avg_SalesCar;
                    kpi.Lost = per_Lost;
                    if (update)
                    {
                        await _dEKPIMonthlyRepository.Update(kpi);
                    }
                    else
                    {
                        // A new row is added as a one-item list.
                        await _dEKPIMonthlyRepository.Add(new List<DEKPIMonthly>() { kpi });
                    }
                    // Marks the parameter done with the checked image so the profile list shows
                    // it.
                    skill.StatusImg = "check_true.png";
                    await _dESkillParametersRepository.Update(skill);
                    NavigationService navigationService = new NavigationService();
                    navigationService.NavigateToDealerProfilePage(dealer);
                });
            }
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
        /// Resolves the three repositories from the registered iMyInterface; the constructor calls
        /// this before getData.
        /// </summary>
        void Initialize()
        {
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _dEKPIMonthlyRepository = myInterface.dEKPIMonthlyRepository();
            _dESkillParametersRepository = myInterface.dESkillParametersRepository();
            _loginRepository = myInterface.loginRepository();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
