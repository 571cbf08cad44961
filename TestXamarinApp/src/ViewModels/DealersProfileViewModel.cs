/*
 * Serves two pages from one type. The dealer-only constructor loads that dealer's parameter list,
 * and the constructor that also takes a parameter loads that parameter's questions with their
 * stored answers. Every load filters stored rows by the dealer's DealerId and ScheduleId, so each
 * schedule keeps its own parameters, answers, KPI figures and comments. Saving answers updates the
 * rows loaded into a shared list and adds the rest. Submitting posts all three kinds of rows and
 * marks the dealer evaluated only when every post succeeds.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Plugin.Connectivity;
using Plugin.RestClient;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Backs a dealer's profile (its parameters and the evaluation submit) and the questions of
    /// one parameter, for the dealer's schedule.
    /// </summary>
    public class DealersProfileViewModel : INotifyPropertyChanged
    {
        IDealerRepository _dealerRepository;
        IDESkillParametersRepository _dESkillParametersRepository;
        IDEQuestionsRepository _dEQuestionsRepository;
        IDEAnswerRepository _dEAnswerRepository;
        IDEKPIMonthlyRepository _dEKPIMonthlyRepository;
        IDECommentsRepository _dECommentsRepository;
        ILoginRepository _loginRepository;
        DEModel dealer;
        DealerSkillParameters skill;
        /// <summary>
        /// Answer rows loaded by getQuestions; PostCommand matches questions against this list to
        /// tell update from add, so it is filled only on the questions page.
        /// </summary>
        List<DEAnswers> answers;
        List<DealerSkillParameters> _dealerSkillParameters;
        List<DEQuestions> _dealerQuestions;
        /// <summary>
        /// The busy indicator starts visible and the content hidden; getData swaps them once the
        /// list is loaded.
        /// </summary>
        bool _isRefrehing, _indicVisible = true, _stkVisible;
        double _listHeight;

        public string DealerName { get { return dealer.DealerName; } }
        public string DealerCode { get { return dealer.DealerCode; } }
        public string DealerCity { get { return dealer.DealerCity; } }
        public List<DealerSkillParameters> DealerSkillParameters
        {
            get { return _dealerSkillParameters; }
            set { _dealerSkillParameters = value; OnPropertyChanged(); }
        }
        public List<DEQuestions> DealerQuestions
        {
            get { return _dealerQuestions; }
            set { _dealerQuestions = value; OnPropertyChanged(); }
        }
        public bool IsRefrehing
        {
            get { return _isRefrehing; }
            set { _isRefrehing = value; OnPropertyChanged(); }
        }
        public bool IndicVisible
        {
            get { return _indicVisible; }
            set { _indicVisible = value; OnPropertyChanged(); }
        }
        public bool StkVisible
        {
            get { return _stkVisible; }
            set { _stkVisible = value; OnPropertyChanged(); }
        }
        public double listHeight
        {
            get { return _listHeight; }
            set { _listHeight = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The dealer profile page.
        /// </summary>
        public DealersProfileViewModel(DEModel dealer)
        {
            Initialize();
            this.dealer = dealer;
            getData();
        }

        /// <summary>
        /// The questions page of one parameter.
        /// </summary>
        public DealersProfileViewModel(DEModel dealer, DealerSkillParameters skill)
        {
            Initialize();
            this.dealer = dealer;
            this.skill = skill;
            getQuestions();
        }

        /// <summary>
        /// Loads the parameters synced for this dealer and schedule, in parameter order.
        /// </summary>
        public async void getData()
        {
            var parameters = await _dESkillParametersRepository.Get();
            DealerSkillParameters = parameters.Where(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId).OrderBy(x => x.DealerParameterId).ToList();
            // Allows 60 for each row, so five parameters give a list 300 high.
            listHeight = DealerSkillParameters.Count * 60;
            // Clears the pull-to-refresh spinner, since RefreshCommand reruns this method.
            IsRefrehing = false;
            IndicVisible = false;
            StkVisible = true;
        }

        /// <summary>
        /// Loads the parameter's questions, each showing the answer stored for this dealer and
        /// schedule, off when none is.
        /// </summary>
        public async void getQuestions()
        {
            // A question belongs to a parameter when its Parameters value equals the parameter's
            // DealerParameterId.
            var questions = (await _dEQuestionsRepository.Get()).Where(x => x.Parameters == skill.DealerParameterId).ToList();
            answers = (await _dEAnswerRepository.Get()).Where(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId && x.Parameters == skill.DealerParameterId).ToList();
            foreach (var question in questions)
            {
                // Sets the question's Answer so the page shows it; a question with no stored
                // answer shows false.
                question.Answer = answers.FirstOrDefault(x => x.QuestionId == question.QuestionId)?.Answer ?? false;
            }
            DealerQuestions = questions;
        }

        public Command RefreshCommand
        {
            get { return new Command(getData); }
        }

        /// <summary>
        /// Stored answers are updated and the others added; then the parameter is marked done.
        /// </summary>
        public Command PostCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Needs at least one stored login row, since indexing an empty list throws.
                    var trainerId = (await _loginRepository.Get())[0].userID;
                    var newAnswers = new List<DEAnswers>();
                    // Walks DealerQuestions as edited on the page, while answers still holds the
                    // rows as loaded.
                    foreach (var question in DealerQuestions)
                    {
                        var answer = answers.FirstOrDefault(x => x.QuestionId == question.QuestionId);
                        if (answer != null)
                        {
                            // Changes the loaded row in place, so answers stays in step with what
                            // was stored.
                            answer.Answer = question.Answer;
                            await _dEAnswerRepository.Update(answer);
                        }
                        else
                        {
                            newAnswers.Add(new DEAnswers() { QuestionId = question.QuestionId, Parameters = skill.DealerParameterId, DealerId = dealer.DealerId, ScheduleId = dealer.ScheduleId, TrainnerId = trainerId, Answer = question.Answer });
                        }
                    }
                    // New rows are added in one call after the loop, and the call is made even
                    // when the list is empty.
                    await _dEAnswerRepository.Add(newAnswers);
                    // Marks the parameter done with the checked image so the profile list shows
                    // it.
                    skill.StatusImg = "check_true.png";
                    await _dESkillParametersRepository.Update(skill);
                    NavigationService navigationService = new NavigationService();
                    navigationService.NavigateToDealerProfilePage(dealer);
                });
            }
        }

        /// <summary>
        /// Posts the dealer's stored answers, KPI figures and comments; once all three are taken,
        /// the dealer is marked done and its list shown again.
        /// </summary>
        public Command submitEvaluation
        {
            get
            {
                return new Command(async () =>
                {
                    // When offline, nothing is posted and the alert below is shown.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var answerList = (await _dEAnswerRepository.Get()).Where(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId).ToList();
                        var kpiList = (await _dEKPIMonthlyRepository.Get()).Where(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId).ToList();
                        var commentList = (await _dECommentsRepository.Get()).Where(x => x.DealerId == dealer.DealerId && x.ScheduleId == dealer.ScheduleId).ToList();
                        // The && chain stops at the first post that returns false, so the later
                        // kinds are not sent. For example, if the answers post fails, the KPI
                        // figures and comments are skipped and the alert is shown.
                        if (await new RestClient<DEAnswers>().PostDealerEvaluation(answerList) &&
                            await new RestClient<DEKPIMonthly>().PostDealerEvaluation(kpiList) &&
                            await new RestClient<DEComments>().PostDealerEvaluation(commentList))
                        {
                            // Reloads the stored dealer row by its local Id and sets
                            // evaluationDone on that row, not on the model passed in.
                            var storedDealer = await _dealerRepository.GetById(dealer.Id);
                            storedDealer.evaluationDone = "Y";
                            await _dealerRepository.Update(storedDealer);
                            NavigationService navigationService = new NavigationService();
                            // DealerId is cast to int for this call.
                            navigationService.NavigateToDealerListPage((int)dealer.DealerId, dealer.DealerName, dealer.ScheduleId);
                            // Returning here is the only path that skips the alert below.
                            return;
                        }
                    }
                    // The same alert covers both a missing connection and any failed post.
                    await Application.Current.MainPage.DisplayAlert("OOPs something went wrong", "You might not have a working internet connection. Please check the network connection.", "Ok");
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
        /// Resolves every repository from the registered iMyInterface; both constructors call this
        /// before loading anything.
        /// </summary>
        void Initialize()
        {
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _dealerRepository = myInterface.dealerRepository();
            _dESkillParametersRepository = myInterface.dESkillParametersRepository();
            _dEQuestionsRepository = myInterface.dEQuestionsRepository();
            _dEAnswerRepository = myInterface.DEAnswerRepository();
            _dEKPIMonthlyRepository = myInterface.dEKPIMonthlyRepository();
            _dECommentsRepository = myInterface.dECommentsRepository();
            _loginRepository = myInterface.loginRepository();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
