/*
 * Loads the trainer's comments stored for one dealer and schedule into five bindable text
 * properties. On save it writes them back, updating the loaded row or adding a new one, then marks
 * the dealer's parameter done and returns to the dealer profile. The constructor resolves the
 * repositories before it starts getData, which runs without being awaited. The loaded row is kept
 * in a field that getData and SaveCommand share, and whether it is set decides update or add.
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
    /// Backs the trainer's comments on a dealer for its schedule: shows any stored ones, saves or
    /// updates them and marks the parameter done.
    /// </summary>
    public class DECommentsViewModel : INotifyPropertyChanged
    {
        IDECommentsRepository _dECommentsRepository;
        IDESkillParametersRepository _dESkillParametersRepository;
        ILoginRepository _loginRepository;
        DEModel dealer;
        DealerSkillParameters skill;
        /// <summary>
        /// The stored comments, null until saved once.
        /// </summary>
        DEComments comments;

        /// <summary>
        /// These are plain auto-properties that raise no change event, so the page sees values set
        /// by getData only through the refresh that follows them there.
        /// </summary>
        public string keyPositive { get; set; }
        public string keyChallenges { get; set; }
        public string esclationChallenges { get; set; }
        public string bestPractice { get; set; }
        public string additionIFT { get; set; }

        public DECommentsViewModel(DEModel dealer, DealerSkillParameters skill)
        {
            // Must run before getData, which reads the comments repository through the field set
            // here.
            Initialize();
            this.dealer = dealer;
            this.skill = skill;
            getData();
        }

        public async void getData()
        {
            // Only the first row matching both the dealer and the schedule is used; when none
            // matches, the properties are left as they are.
            comments = (await _dECommentsRepository.Get()).FirstOrDefault(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId);
            if (comments != null)
            {
                keyPositive = comments.KeyPositive;
                keyChallenges = comments.KeyChallenges;
                esclationChallenges = comments.EscalationChallenges;
                bestPractice = comments.BestPractice;
                additionIFT = comments.AdditionalIFT;
                // An empty name refreshes every binding.
                OnPropertyChanged(string.Empty);
            }
        }

        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Taken before the next line fills the field, because after it the field is
                    // never null.
                    bool update = comments != null;
                    comments = comments ?? new DEComments() { DealerId = dealer.DealerId, ScheduleId = dealer.ScheduleId };
                    // Needs at least one stored login row, since indexing an empty list throws.
                    comments.TrainnerId = (await _loginRepository.Get())[0].userID;
                    comments.KeyPositive = keyPositive;
                    comments.KeyChallenges = keyChallenges;
                    comments.EscalationChallenges = esclationChallenges;
                    comments.BestPractice = bestPractice;
                    comments.AdditionalIFT = additionIFT;
                    if (update)
                    {
                        await _dECommentsRepository.Update(comments);
                    }
                    else
                    {
                        await _dECommentsRepository.Add(new List<DEComments>() { comments });
                    }
                    // Sets the parameter's checked status image and stores the parameter, so the
                    // profile list shows it as done.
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

        void Initialize()
        {
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _dECommentsRepository = myInterface.dECommentsRepository();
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
