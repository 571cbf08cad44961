/*
 * Lists the questions of one skill matrix and marks each one with the answer stored for the
 * skill's employee code and schedule, keeping the answer row's id. Saving builds one answer row
 * per question. Rows with a kept id are updated one at a time, and the rest are added together.
 * The skill's status image is then set to the checked one and stored, and the page moves to the
 * staff member's profile, found by employee code and schedule. The constructor resolves the
 * repositories before it starts the unawaited load.
 */
using System;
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
    /// Questions of one skill for one staff member, with the answers stored earlier; save stores
    /// the answers and marks the skill done.
    /// </summary>
    public class EvaluationQuestionViewModel : INotifyPropertyChanged
    {
        IQuestionRepository _questionRepository;
        IAnswersRepository _answersRepository;
        ISkillMatricesRepository _skillMatricesRepository;
        ILoginRepository _loginRepository;
        IEmployeeRepository _employeeRepository;
        SkillMatrics skill;
        List<Questions> _questionsList;

        public List<Questions> questionsList
        {
            get { return _questionsList; }
            set
            {
                _questionsList = value;
                OnPropertyChanged("questionsList");
            }
        }

        public EvaluationQuestionViewModel(SkillMatrics skill)
        {
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _questionRepository = _imyInterface.questionRepository();
            _answersRepository = _imyInterface.answersRepository();
            _skillMatricesRepository = _imyInterface.skillMatricesRepository();
            _loginRepository = _imyInterface.loginRepository();
            _employeeRepository = _imyInterface.employeeRepository();
            this.skill = skill;
            getData();
        }

        /// <summary>
        /// A question answered before for this member and schedule shows that answer and keeps
        /// the answer row's id, so save updates it; the others start off.
        /// </summary>
        public async void getData()
        {
            // Questions are matched by SKillMatrixId alone; the member and the schedule narrow
            // only the answers below.
            List<Questions> questions = (await _questionRepository.Get()).Where(x => x.SKillMatrixId == skill.SkillMatrixId).ToList();
            List<Answers> answers = await _answersRepository.Get();
            foreach (Questions item in questions)
            {
                Answers answer = answers.FirstOrDefault(x => x.QuestionId == item.QuestionId && x.EmployeeCode == skill.EmployeeCode && x.ScheduleId == skill.ScheduleId);
                // Convert.ToInt32 turns the answer row's id into the int the question holds; the
                // id stays null when there is no row.
                item.AnswertbId = answer == null ? (int?)null : Convert.ToInt32(answer.Id);
                // False when no answer row exists, otherwise the stored value.
                item.Answer = answer != null && answer.Answer;
            }
            questionsList = questions;
        }

        public Command PostCommand
        {
            get
            {
                return new Command(async () =>
                {
                    List<LoginModel> loginList = await _loginRepository.Get();
                    List<Answers> newAnswers = new List<Answers>();
                    foreach (Questions item in questionsList)
                    {
                        // Rebuilt from the question each time. A new row gets Id 0 because its
                        // AnswertbId is null, while a stored row keeps its id so that Update
                        // targets it.
                        Answers answer = new Answers()
                        {
                            Id = item.AnswertbId ?? 0,
                            QuestionId = item.QuestionId,
                            SkillMatrixId = skill.SkillMatrixId,
                            StaffId = skill.staffId,
                            EmployeeCode = skill.EmployeeCode,
                            ScheduleId = skill.ScheduleId,
                            TrainnerId = loginList[0].userID,
                            Answer = item.Answer
                        };
                        if (item.AnswertbId != null)
                        {
                            await _answersRepository.Update(answer);
                        }
                        else
                        {
                            newAnswers.Add(answer);
                        }
                    }
                    // All new rows go in one call after the loop, made even when the list is
                    // empty.
                    await _answersRepository.Add(newAnswers);

                    skill.StatusImg = "check_true.png";
                    await _skillMatricesRepository.Update(skill);

                    List<EmployeeModel> empList = await _employeeRepository.Get();
                    // The profile page is named from this row, so one must exist for the employee
                    // code and schedule.
                    EmployeeModel currentEmployee = empList.FirstOrDefault(x => x.EmployeeCode == skill.EmployeeCode && x.ScheduleId == skill.ScheduleId);
                    NavigationService nav = new NavigationService();
                    nav.NavigateToUserProfile(skill.EmployeeCode, currentEmployee.EmployeeName, skill.ScheduleId);
                });
            }
        }
        public Command HomeCommand
        {
            get
            {
                return new Command(() =>
                {
                    NavigationService nav = new NavigationService();
                    nav.NavigateToSecondPage();
                });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
