/*
 * Builds a trainer's calendar of dealer visits for a schedule control and, when online, first
 * refreshes the local store from a REST service. The constructor gets the schedule and dealer
 * repositories from DependencyService. If a connection is reported, it runs UpdateDB and then
 * get_data; otherwise it runs get_data alone on whatever is already stored. UpdateDB signs in with
 * the stored login, downloads schedules, dealers, employees, skill rows and question sets, and
 * rewrites the local tables. get_data turns the stored Schedule rows into all-day appointments in
 * Meetings. indicVisible and sscheduleVisible are always set as an opposite pair, so the view
 * shows either the busy indicator or the schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.RestClient;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using TestXamarinApp.Model;
using System.Collections.ObjectModel;
using TestXamarinApp.Interfaces;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Bindings refresh through PropertyChanged, which the setters of indicVisible,
    /// sscheduleVisible and Meetings raise by passing their names explicitly.
    /// </summary>
    public class ScheduleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the schedule and dealer repositories are assigned at construction; the others are
        /// assigned inside UpdateDB and stay null until it has run.
        /// </summary>
        IDealerRepository _dealerRepository;
        IEmployeeRepository _employeeRepository;
        ILoginRepository _loginRepository;
        IQuestionRepository _questionRepository;
        IDEQuestionsRepository _deQuestionsRepository;
        ISkillMatricesRepository _skillMatricesRepository;
        IDESkillParametersRepository _dESkillParametersRepository;
        IScheduleSupportModelRepository _scheduleSupportModelRepository;
        IScheduleRepository _scheduleRepository;
        /// <summary>
        /// Reused buffer: UpdateDB fills it during each pass over the stored schedules, writes it
        /// to the support repository and clears it afterwards.
        /// </summary>
        List<ScheduleSupportModel> support = new List<ScheduleSupportModel>();
        ScheduleAppointmentCollection _schedulelist = new ScheduleAppointmentCollection();
        List<EmployeeModel> _employeeModels = new List<EmployeeModel>();
        List<DealerModel> _dealerModels = new List<DealerModel>();
        /// <summary>
        /// Inside UpdateDB a local list with the same name hides this field, so the skill rows
        /// built there are kept in that local list, not here.
        /// </summary>
        List<SkillMatrics> _SkillMatrics = new List<SkillMatrics>();
        List<DealerSkillParameters> _DealerSkillParameters = new List<DealerSkillParameters>();
        /// <summary>
        /// Starts true, so the busy indicator is visible before any load has finished; sschedule
        /// starts false to hide the schedule until then.
        /// </summary>
        bool indic = true;
        bool sschedule = false;
		public bool indicVisible
		{
			get { return indic; }
			set
			{
				indic = value;
				OnPropertyChanged("indicVisible");
			}
		}
        public bool sscheduleVisible
        {
            get { return sschedule; }
            set
            {
                sschedule = value;
				OnPropertyChanged("sscheduleVisible");
			}
        }
		/// <summary>
		/// UpdateDB sets this from UserId on every downloaded schedule row, so the last row's value
		/// wins; it is then sent to GetEmployeeCharts.
		/// </summary>
		public long trainer;
		/// <summary>
		/// UpdateDB appends to this comma-terminated id list and never resets it; ids 5 and 9 give
		/// "5,9,", which is trimmed to "5,9" before it is sent.
		/// </summary>
		public string ScheduleID;
		ScheduleAppointment appointment = new ScheduleAppointment();

        /// <summary>
        /// get_data adds to this same instance instead of replacing it, so the Meetings setter and
        /// its notification are not involved in loading.
        /// </summary>
        ScheduleAppointmentCollection _scheduleAppointments = new ScheduleAppointmentCollection();

        public ObservableCollection<MeetingsModel> meetingsModels = new ObservableCollection<MeetingsModel>();

        public ScheduleAppointmentCollection Meetings
        {
            get
            {
                return _scheduleAppointments;
            }
            set
            {
                _scheduleAppointments = value;
                OnPropertyChanged("Meetings");
            }
        }
        /// <summary>
        /// InitializeDataAsync runs first and synchronously because both load paths need
        /// _scheduleRepository. The async void loaders are started but not awaited, so the
        /// constructor returns before any data arrives.
        /// </summary>
        public ScheduleViewModel()
        {
            InitializeDataAsync();
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected == true)
            {
                GetDataOnLoad();
            }
            else
            {
                GetNoInternet();
            }
        }
        /// <summary>
        /// UpdateDB must finish before get_data so that the appointments come from the refreshed
        /// table. Its 0/1 result is ignored, so get_data still runs when no schedule was found.
        /// </summary>
        public async void GetDataOnLoad()
		{
            await UpdateDB();
            await get_data();
			indicVisible = false;
			sscheduleVisible = true;
		}

		/// <summary>
		/// Offline path: the indicator stays up while the locally stored schedules are read, then
		/// the view switches to the schedule.
		/// </summary>
		public async void GetNoInternet()
		{
			indicVisible = true;
			sscheduleVisible = false;
			await get_data();
			indicVisible = false;
			sscheduleVisible = true;
		}

		public async void getDealer()
		{
			var dealerList = await _dealerRepository.Get();
		}

		/// <summary>
		/// Resolves the platform's iMyInterface implementation from DependencyService and takes
		/// only the two repositories that the constructor's load paths need first.
		/// </summary>
		private void InitializeDataAsync()
		{
			iMyInterface myInterface = DependencyService.Get<iMyInterface>();
			_scheduleRepository = myInterface.scheduleRepository();
			_dealerRepository = myInterface.dealerRepository();
		}

		/// <summary>
		/// Each stored Schedule becomes one all-day appointment. SheduleDate must match dd-MM-yyyy
		/// or ParseExact throws; "07-03-2019" becomes 7 March 2019 from 00:00 to 01:00. Notes
		/// carries the schedule Id and Location the DealerId as text, for code that reads an
		/// appointment back. Appointments are appended without clearing the collection first.
		/// </summary>
		public async System.Threading.Tasks.Task get_data()
        {
          List<Schedule> scheduleList = await _scheduleRepository.Get();

			if (scheduleList.Count > 0)
			{
				foreach (var scheduleItem in scheduleList)
				{
					DateTime newDate = DateTime.ParseExact(scheduleItem.SheduleDate, "dd-MM-yyyy", null);
					_scheduleAppointments.Add(new ScheduleAppointment() { StartTime = newDate, EndTime = newDate.AddHours(1), IsAllDay = true, Subject = scheduleItem.DealerName, Notes = scheduleItem.Id.ToString(), Location = scheduleItem.DealerId.ToString(), Color = Color.FromHex("#d30016"), MinHeight = 50 });
				}
			}
        }
      
        /// <summary>
        /// Returns 0 only when the server returns no schedules, after showing an alert. Otherwise
        /// it returns 1, including when there is no stored login or the credentials check yields
        /// null; in those cases the flags are left showing the indicator, and GetDataOnLoad then
        /// resets them.
        /// </summary>
        public async Task<int> UpdateDB()
        {
			indicVisible = true;
			sscheduleVisible = false;

			List<SkillMatrics> _SkillMatrics = new List<SkillMatrics>();
			iMyInterface myInterface = DependencyService.Get<iMyInterface>();
			_loginRepository = myInterface.loginRepository();
			_questionRepository = myInterface.questionRepository();
			_deQuestionsRepository = myInterface.dEQuestionsRepository();
			_skillMatricesRepository = myInterface.skillMatricesRepository();
			_dESkillParametersRepository = myInterface.dESkillParametersRepository();
			_scheduleSupportModelRepository = myInterface.scheduleSupportModelRepository();
			_employeeRepository = myInterface.employeeRepository();

            LoginModel loginModel = new LoginModel();

            // Only the first stored login row is used to check credentials.
            List<LoginModel> loginList = await _loginRepository.Get();
         
            
			if (loginList.Count > 0)
			{
				RestClient<loggedInUser> apiService = new RestClient<loggedInUser>();
				loggedInUser loggedInUser = await apiService.CheckTrainerCredentials(loginList[0].userName, loginList[0].Password);

				if (loggedInUser != null)
				{
					RestClient<ScheduleData> restClient = new RestClient<ScheduleData>();
					List<Schedule> schedules = new List<Schedule>();
					string DealerId = string.Empty;
					string EmployeeDealerId = string.Empty;

					// Everything that follows is keyed off the schedules downloaded for the
					// signed-in user's Id.
					List<ScheduleData> calenderModels = await restClient.GetScheduleAsync(loggedInUser.Id);
                    if (calenderModels.Count > 0)
					{
						foreach (var scheduleData in calenderModels)
						{
							this.ScheduleID += scheduleData.Id + ",";


							schedules.Add(new Schedule() { DealerName = scheduleData.DealerName, DealerId = scheduleData.DealerId, Id = scheduleData.Id, SheduleDate=scheduleData.SheduleDate });

							// loginModel is overwritten on every iteration, so the saved login
							// carries the last row's user details.
							loginModel.userID = scheduleData.UserId;
							trainer = scheduleData.UserId;
							loginModel.userName = scheduleData.UserName;
							loginModel.Password = scheduleData.Password;
							loginModel.FirstName = scheduleData.FirstName;
							loginModel.LastName = scheduleData.LastName;                           
						}
                        // Every stored schedule is removed one by one before the fresh list is
                        // added, so the schedule table then holds only the downloaded rows.
                        List<Schedule> _schedule = await _scheduleRepository.Get();
						if (_schedule!=null)
						{
							foreach (var item in _schedule)
							{
								await _scheduleRepository.Remove(item.Id);
							}
						}
						await _loginRepository.Add(loginModel);
						await _scheduleRepository.Add(schedules);
                       
                        RestClient<DealerModel> dealerClient = new RestClient<DealerModel>();
						// Builds a comma-terminated dealer id list for the dealer request by
						// checking whether "id," is already present; ids 12, 12, 3 give "12,3,".
						foreach (var item in calenderModels)
						{

							if (!EmployeeDealerId.Contains(item.DealerId + ","))
							{
								EmployeeDealerId += item.DealerId + ",";
							}
						}

						// Existing dealer rows are marked "D" first. After the downloaded dealers
						// are added, the rows still marked "D" are removed, so only rows from this
						// download remain.
						List<DealerModel> dealer = await _dealerRepository.Get();
						if (dealer.Count > 0)
						{
							foreach (var item in dealer)
							{
								item.Rec_State = "D";
								await _dealerRepository.Update(item);
							}
						}
						// Trim(',') removes the trailing comma, so "12,3," is sent as "12,3".
						List<DealerModel> dealerModels = await dealerClient.GetDealerAsync(EmployeeDealerId.Trim(','));
                       
						if (dealerModels.Count > 0)
						{
							foreach (var item in dealerModels)
							{
								// Each downloaded dealer gets seven parameter rows,
								// DealerParameterId 1 to 7, all starting with status image
								// "minus.png" and tagged with that dealer's ScheduleId and
								// DealerId.
								List<DealerSkillParameters> deskillParameter = new List<DealerSkillParameters>();
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 1, Name = "GLMS Usage & Registration", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 2, Name = "Manpower - Availability as per standards", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 3, Name = "Sales Process", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 4, Name = "Dealership performance MIS & Review", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 5, Name = "Customer satisfaction Measurement", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 6, Name = "Monthly KPI - Sales", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								deskillParameter.Add(new DealerSkillParameters() { DealerParameterId = 7, Name = "Comments", StatusImg = "minus.png", ScheduleId = item.ScheduleId, DealerId = item.DealerId });
								await _dESkillParametersRepository.Add(deskillParameter);
							}
							await _dealerRepository.Add(dealerModels);
							List<DealerModel> _dealer = await _dealerRepository.Get();
							if (_dealer.Count > 0)
							{
								foreach (var item in _dealer)
								{
									if (item.Rec_State == "D")
									{
										await _dealerRepository.Remove(item.Id);
									}
								}
							}
						}
						RestClient<EmployeeModel> employeeClient = new RestClient<EmployeeModel>();
						foreach (var item in dealerModels)
						{
							DealerId += item.DealerId + ",";
						}

						// Stored employees with employeeLocal "L" are set to "I" and all others to
						// "D". After the download, rows still marked "D" are removed, so the "L"
						// rows survive the refresh.
						List<EmployeeModel> employeeList = await _employeeRepository.Get();

						if (employeeList.Count > 0)
						{

							foreach (var item in employeeList)
							{

								if (item.employeeLocal == "L")
								{

									item.Rec_State = "I";
								}
								else
								{

									item.Rec_State = "D";
								}
								await _employeeRepository.Update(item);
							}
						}

                        List<Schedule> Schedule = await _scheduleRepository.Get();
						if (Schedule.Count > 0)
						{
							foreach (var item in Schedule)
							{
                                // Employees are requested once per stored schedule, with that
                                // schedule's dealer id, the trainer id and the full trimmed
                                // ScheduleID list.
                                List<EmployeeModel> employeeModels = await employeeClient.GetEmployeeCharts(item.DealerId.ToString(), trainer, ScheduleID.Trim(','));
								if (employeeModels.Count > 0)
								{
									foreach (var emp in employeeModels)
									{
										// A template of 19 skills is rebuilt for each employee;
										// the loop below copies only the entries that match that
										// employee.
										List<SkillMatrics> allSkills = new List<SkillMatrics>();
										emp.ScheduleId = item.Id;
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 1, Name = "Greetings", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 2, Name = "Consultation", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 3, Name = "Demo", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 4, Name = "Test Drive", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 5, Name = "Objection Handling", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 6, Name = "Closing", IsSale = "S", StatusImg = "minus.png", Category = null });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 7, Name = "Pro Active Contact & Appointment", IsSale = "AS", StatusImg = "minus.png", Category = "SA" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 8, Name = "Service Reception", IsSale = "AS", StatusImg = "minus.png", Category = "SA" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 9, Name = "Service work", IsSale = "AS", StatusImg = "minus.png", Category = "SA" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 10, Name = "Vehicle Delivery", IsSale = "AS", StatusImg = "minus.png", Category = "SA" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 11, Name = "Pro Active Contact & Appointment", IsSale = "AS", StatusImg = "minus.png", Category = "CRM" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 12, Name = "Service Reception", IsSale = "AS", StatusImg = "minus.png", Category = "CRM" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 13, Name = "Vehicle Delivery", IsSale = "AS", StatusImg = "minus.png", Category = "CRM" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 14, Name = "Job Progress Control", IsSale = "AS", StatusImg = "minus.png", Category = "JC" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 15, Name = "Service Work", IsSale = "AS", StatusImg = "minus.png", Category = "JC" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 16, Name = "KPI Ratings", IsSale = "S", StatusImg = "minus.png", Category = "S" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 17, Name = "KPI Ratings", IsSale = "AS", StatusImg = "minus.png", Category = "SA" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 18, Name = "KPI Ratings", IsSale = "AS", StatusImg = "minus.png", Category = "CRM" });
										allSkills.Add(new SkillMatrics() { SkillMatrixId = 19, Name = "KPI Ratings", IsSale = "AS", StatusImg = "minus.png", Category = "JC" });
										foreach (var skill in allSkills)
										{
											// An employee with IsSales "S" gets the seven "S"
											// skills (ids 1 to 6 and 16) with Category forced to
											// "S". An "AS" employee gets the "AS" skills in its
											// own category; Category "CRM" gives ids 11, 12, 13
											// and 18. Any other IsSales value gets no rows.
											if (emp.IsSales == "S" && skill.IsSale == "S")
											{
                                                
												_SkillMatrics.Add(new SkillMatrics()
												{
													SkillMatrixId = skill.SkillMatrixId,
													Name = skill.Name,
													IsSale = skill.IsSale,
													StatusImg = skill.StatusImg,
													staffId = emp.EmployeeId,
													EmployeeCode = emp.EmployeeCode,
													Category = "S",
													ScheduleId = item.Id
												});
											}
											else if (emp.IsSales == "AS" && skill.IsSale == "AS" && emp.Category == skill.Category)
											{
                                                
												_SkillMatrics.Add(new SkillMatrics()
												{
													SkillMatrixId = skill.SkillMatrixId,
													Name = skill.Name,
													IsSale = skill.IsSale,
													StatusImg = skill.StatusImg,
													staffId = emp.EmployeeId,
													EmployeeCode = emp.EmployeeCode,
													Category = skill.Category,
													ScheduleId = item.Id
												});
											}
										}

                                        // The template is already in id order, so the sort keeps,
                                        // for example, 7, 8, 9, 10, 17 for category "SA".
                                        _SkillMatrics = _SkillMatrics.OrderBy(y => y.SkillMatrixId).ToList();

										await _skillMatricesRepository.Add(_SkillMatrics);
										// Emptied after saving so the next employee's rows start
										// from an empty list.
										_SkillMatrics.Clear();
									}
									// The employees are saved after their skill rows, each
									// carrying the ScheduleId set above.
									await _employeeRepository.Add(employeeModels);
								}
                                
							}
						}
						List<EmployeeModel> employee = await _employeeRepository.Get();
						if (employee.Count > 0)
						{
							foreach (var item in employee)
							{
								if (item.Rec_State == "D")
								{
									// Employees are removed by EmployeeId, while dealers are
									// removed by their Id.
									await _employeeRepository.Remove(item.EmployeeId);
								}
							}
						}
                     
						List<Schedule> scheduleList = await _scheduleRepository.Get();
						if (scheduleList != null)
						{
							foreach (var item in scheduleList)
							{
								// The dealer table is re-read for each schedule. A support row is
								// added only when a dealer matches both the DealerId and the
								// ScheduleId; unmatched schedules are skipped.
								List<DealerModel> dealerList = await _dealerRepository.Get();
								if (dealerList.Count > 0)
								{
									DealerModel dealerDetail = dealerList.FirstOrDefault(x => x.DealerId == item.DealerId && x.ScheduleId == item.Id);

									if (dealerDetail != null)
									{
										support.Add(new ScheduleSupportModel()
										{
											ScheduleId = Convert.ToInt32(item.Id),
											DealerId = Convert.ToInt32(item.DealerId),
											DealerName = item.DealerName,
											DealerCity = dealerDetail.DealerCity,
											DealerCode = dealerDetail.DealerCode,
											Date=item.SheduleDate
										});
									}
								}
							}
							await _scheduleSupportModelRepository.Add(support);
							support.Clear();
						}
                       
						RestClient<Questions> questionClient = new RestClient<Questions>();
						List<Questions> questions = await questionClient.GetQuestionAsync();
						if (questions != null)
						{
							await _questionRepository.Add(questions);

							RestClient<SkillMatrics> skillClient = new RestClient<SkillMatrics>();
							// The downloaded skill list is only checked for being non-empty, which
							// then triggers the reload of _employeeModels.
							List<SkillMatrics> skillmatrix = await skillClient.GetstaffSkillParameters();
							if (skillmatrix.Count > 0)
							{
								employeeList = await _employeeRepository.Get();
								_employeeModels = employeeList;
							}

							RestClient<DEQuestions> dealerQuestionClient = new RestClient<DEQuestions>();
							List<DEQuestions> dealerQuestions = await dealerQuestionClient.GetDealerQuestionsAsync();
							if (dealerQuestions != null)
							{
								await _deQuestionsRepository.Add(dealerQuestions);
							}
                           

							// This second support pass matches dealers on DealerId alone and
							// leaves Date unset, so each matched schedule adds another support
							// row.
							List<Schedule> storedScheduleList = await _scheduleRepository.Get();
							if (storedScheduleList != null)
							{
								foreach (var item in storedScheduleList)
								{
									List<DealerModel> dealerList = await _dealerRepository.Get();
									if (dealerList.Count > 0)
									{
										DealerModel dealerDetail = dealerList.FirstOrDefault(x => x.DealerId == item.DealerId);

										if (dealerDetail != null)
										{
											support.Add(new ScheduleSupportModel()
											{
												ScheduleId = Convert.ToInt32(item.Id),
												DealerId = Convert.ToInt32(item.DealerId),
												DealerName = item.DealerName,
												DealerCity = dealerDetail.DealerCity,
												DealerCode = dealerDetail.DealerCode
											});
										}
									}
								}
								await _scheduleSupportModelRepository.Add(support);
								support.Clear();
							}
						}
					}
					else
					{
						
						// Flags are restored before the alert. The local tables are left as they
						// were, because the removal and save steps above run only when schedules
						// exist.
						indicVisible = false;
						sscheduleVisible = true;
						await Application.Current.MainPage.DisplayAlert("Alert", "No Schedule Found.", "OK");

						return 0;
					}

					indicVisible = false;
					sscheduleVisible = true; 
				}
			}

			return 1;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given; the setters in
        /// this class pass their names explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
