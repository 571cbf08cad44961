// Part of the back-end stand-in: the data it answers from and what the app posts to it, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TestXamarinApp.Model;
using static TestXamarinApp.Model.EmployeeDetailsModel;

namespace Server
{
    /// <summary>
    /// One stored score of a staff member for one skill: the percent of that skill's answers that
    /// were true, in the month ("yyyy-MM") of the evaluation.
    /// </summary>
    public class StaffScore
    {
        public string EmployeeCode { get; set; }
        public int SkillMatrixId { get; set; }
        public string Month { get; set; }
        public long ScheduleId { get; set; }
        public double Score { get; set; }
    }

    /// <summary>
    /// The contents of data.json.
    /// </summary>
    public class ServerData
    {
        public List<loggedInUser> Users { get; set; } = new();
        public List<LoginUserModel> UserDetails { get; set; } = new();
        public List<DealerModel> Dealers { get; set; } = new();
        public List<ScheduleData> Schedules { get; set; } = new();
        public List<EmployeeModel> Staff { get; set; } = new();
        public List<Questions> Questions { get; set; } = new();
        public List<SkillMatrics> SkillMatrix { get; set; } = new();
        public List<DEQuestions> DealerQuestions { get; set; } = new();
        public List<NotificationsModel> Notifications { get; set; } = new();
        public List<StaffScore> Scores { get; set; } = new();
    }

    /// <summary>
    /// The data file plus what the app posts, kept in memory; every answer is computed from both.
    /// Callers lock on the store.
    /// </summary>
    public class Store
    {
        public ServerData Data { get; }
        public HashSet<string> RemovedStaff { get; } = new();
        public HashSet<long> EvaluatedSchedules { get; } = new();
        public Dictionary<string, List<string>> Posted { get; } = new();
        public Dictionary<int, Employee> Employees { get; } = new();
        public int LastEmployeeId { get; set; }

        public Store(ServerData data) => Data = data;

        public loggedInUser User(long id) => Data.Users.FirstOrDefault(u => u.Id == id);

        public IEnumerable<ScheduleData> Schedules(long trainerId) => Data.Schedules.Where(s => s.UserId == trainerId).Select(s =>
        {
            var user = User(trainerId);
            return new ScheduleData { Id = s.Id, DealerId = s.DealerId, DealerName = Data.Dealers.FirstOrDefault(d => d.DealerId == s.DealerId)?.DealerName, SheduleDate = s.SheduleDate, UserId = user.Id, UserName = user.UserName, Password = user.Password, FirstName = user.FirstName, LastName = user.LastName };
        });

        /// <summary>
        /// One row per dealer and schedule at that dealer, with ScheduleId set.
        /// </summary>
        public IEnumerable<DealerModel> Dealers(IEnumerable<long> dealerIds) =>
            from id in dealerIds
            from d in Data.Dealers.Where(d => d.DealerId == id)
            from s in Data.Schedules.Where(s => s.DealerId == id).OrderBy(s => s.Id)
            select new DealerModel { DealerId = d.DealerId, ScheduleId = s.Id, DealerName = d.DealerName, DealerCode = d.DealerCode, DealerCity = d.DealerCity, DealerAddress = d.DealerAddress };

        /// <summary>
        /// The dealer's staff that are not removed, when the trainer has one of the given
        /// schedules at that dealer.
        /// </summary>
        public IEnumerable<EmployeeModel> Staff(long dealerId, long trainerId, ICollection<long> scheduleIds) =>
            Data.Schedules.Any(s => s.DealerId == dealerId && s.UserId == trainerId && scheduleIds.Contains(s.Id))
                ? Data.Staff.Where(e => e.DealerId == dealerId && !RemovedStaff.Contains(e.EmployeeCode))
                : Enumerable.Empty<EmployeeModel>();

        public calculatedSchedule Calculated(long trainerId)
        {
            var ids = Data.Schedules.Where(s => s.UserId == trainerId).Select(s => s.Id).ToList();
            long done = ids.Count(EvaluatedSchedules.Contains);
            return new calculatedSchedule { TotalSchedules = ids.Count, SchedulesCompleted = done, SchedulesPending = ids.Count - done };
        }

        /// <summary>
        /// Scores each skill of each posted staff member and schedule as the percent of its
        /// answers that are true, replacing an earlier score of the same skill and schedule.
        /// </summary>
        public void AddAnswers(List<Answers> answers)
        {
            foreach (var g in answers.GroupBy(a => (a.EmployeeCode, a.SkillMatrixId, a.ScheduleId)))
            {
                var date = Data.Schedules.FirstOrDefault(s => s.Id == g.Key.ScheduleId)?.SheduleDate;
                var month = (date == null ? DateTime.Today : DateTime.ParseExact(date, "dd-MM-yyyy", CultureInfo.InvariantCulture)).ToString("yyyy-MM");
                Data.Scores.RemoveAll(s => s.EmployeeCode == g.Key.EmployeeCode && s.SkillMatrixId == g.Key.SkillMatrixId && s.ScheduleId == g.Key.ScheduleId);
                Data.Scores.Add(new StaffScore { EmployeeCode = g.Key.EmployeeCode, SkillMatrixId = g.Key.SkillMatrixId, ScheduleId = g.Key.ScheduleId, Month = month, Score = Math.Round(100.0 * g.Count(a => a.Answer) / g.Count(), 1) });
            }
        }

        /// <summary>
        /// The member's latest score of each sales skill (0 for a skill never scored), or null
        /// when the member has no scores.
        /// </summary>
        public EmployeeChartModel Scores(string employeeCode)
        {
            var scores = Data.Scores.Where(s => s.EmployeeCode == employeeCode).OrderBy(s => s.Month, StringComparer.Ordinal).ToList();
            if (scores.Count == 0)
                return null;
            float latest(int skill) => (float)(scores.LastOrDefault(s => s.SkillMatrixId == skill)?.Score ?? 0);
            return new EmployeeChartModel { EmployeeCode = employeeCode, Greeting = latest(1), Consultation = latest(2), Demo = latest(3), TestDrive = latest(4), ObjectHandling = latest(5), Closing = latest(6) };
        }

        /// <summary>
        /// The average score of the skill in each month, months in order, named like "Jan".
        /// </summary>
        public IEnumerable<BarChartModel> Chart(int skillId) =>
            Data.Scores.Where(s => s.SkillMatrixId == skillId).GroupBy(s => s.Month).OrderBy(g => g.Key, StringComparer.Ordinal)
                .Select(g => new BarChartModel { Month = DateTime.ParseExact(g.Key, "yyyy-MM", CultureInfo.InvariantCulture).ToString("MMM", CultureInfo.InvariantCulture), Average = Math.Round(g.Average(s => s.Score), 1) }).ToList();
    }
}
