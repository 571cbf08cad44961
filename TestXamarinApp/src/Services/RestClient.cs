/*
 * Wraps each call to the back end as a typed request: the public methods only build a relative
 * path and, for posts, a body, then go through Get or Post to Send, which performs the request and
 * deserializes the JSON. Failures do not throw out of Send; they come back as the type's default,
 * and GetList turns a null list into an empty one.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Plugin.RestClient
{
    /// <summary>
    /// Calls the back-end web service and reads its JSON answers as T. Lists come back empty and
    /// single objects null when the call fails or the answer is not a success.
    /// </summary>
    public class RestClient<T>
    {
        /// <summary>
        /// A static field of a generic class exists once per type argument, so
        /// RestClient&lt;Answers&gt; and RestClient&lt;DEAnswers&gt; each hold their own client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The back end's address, from TESTXAMARINAPP_API, read each time a request is built.
        /// </summary>
        public static string BaseAddress => Environment.GetEnvironmentVariable("TESTXAMARINAPP_API") ?? "http://127.0.0.1:5080/";

        /// <summary>
        /// Paths are appended without a separator, so the base address must end in a slash, as the
        /// fallback does; trainer 42 gets Leave/42 after it.
        /// </summary>
        public static string LeavePageUrl(long trainerId) => BaseAddress + "Leave/" + trainerId;

        public Task<T> CheckTrainerCredentials(string userName, string password) => Post<T>("api/Login", new { UserName = userName, Password = password });
        public Task<T> GetLoginUserDetails(long userId) => Get<T>("api/Users/" + userId);
        public Task<List<T>> GetScheduleAsync(long trainerId) => GetList("api/Schedules?trainerId=" + trainerId);
        public Task<List<T>> GetDealerAsync(string dealerIds) => GetList("api/Dealers?ids=" + dealerIds);
        public Task<List<T>> GetEmployeeCharts(string dealerId, long trainerId, string scheduleIds) => GetList("api/Staff?dealerId=" + dealerId + "&trainerId=" + trainerId + "&scheduleIds=" + scheduleIds);
        public Task<List<T>> GetQuestionAsync() => GetList("api/Questions");
        public Task<List<T>> GetstaffSkillParameters() => GetList("api/SkillMatrix");
        public Task<List<T>> GetDealerQuestionsAsync() => GetList("api/DealerQuestions");
        /// <summary>
        /// Only the employee code is escaped; the other methods put their values into the path as
        /// given.
        /// </summary>
        public Task<T> GetEmployeeGreetings(string employeeCode) => Get<T>("api/Staff/" + Uri.EscapeDataString(employeeCode) + "/Scores");
        public Task<List<T>> GetGreetings() => GetList("api/Charts/1");
        public Task<List<T>> GetConsultation() => GetList("api/Charts/2");
        public Task<List<T>> GetDemo() => GetList("api/Charts/3");
        public Task<List<T>> GetTestDrive() => GetList("api/Charts/4");
        public Task<List<T>> GetObjectionHandling() => GetList("api/Charts/5");
        public Task<List<T>> GetClosing() => GetList("api/Charts/6");
        public Task<bool> RemoveStaff(string employeeCode, long dealerId, string lastWorkingDate) => Post<bool>("api/Staff/Remove", new { EmployeeCode = employeeCode, DealerId = dealerId, LastWorkingDate = lastWorkingDate });
        /// <summary>
        /// The route ends in the type argument's name, so a RestClient&lt;Answers&gt; posts its
        /// list to api/StaffEvaluation/Answers.
        /// </summary>
        public Task<bool> PostStaffEvaluation(List<T> items) => Post<bool>("api/StaffEvaluation/" + typeof(T).Name, items);
        public Task<bool> PostDealerEvaluation(List<T> items) => Post<bool>("api/DealerEvaluation/" + typeof(T).Name, items);
        public Task<List<T>> GetNotificationsAsync(long trainerId) => GetList("api/Notifications?trainerId=" + trainerId);
        public Task<T> GetCalculatedSchedule(long trainerId) => Get<T>("api/Schedules/Calculated?trainerId=" + trainerId);

        /// <summary>
        /// A failed call and a JSON null body both give null here, which becomes an empty list.
        /// </summary>
        private async Task<List<T>> GetList(string path) => await Get<List<T>>(path) ?? new List<T>();

        private Task<TResult> Get<TResult>(string path) => Send<TResult>(() => client.GetAsync(BaseAddress + path));

        private Task<TResult> Post<TResult>(string path, object body) => Send<TResult>(() => client.PostAsync(BaseAddress + path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")));

        /// <summary>
        /// Taking the request as a delegate means errors raised while building it, such as from a
        /// malformed address, are caught by the same try.
        /// </summary>
        private static async Task<TResult> Send<TResult>(Func<Task<HttpResponseMessage>> request)
        {
            try
            {
                var response = await request();
                // Non-success statuses give the default: null for objects and lists, false for the
                // bool posts.
                if (!response.IsSuccessStatusCode)
                    return default(TResult);
                return JsonConvert.DeserializeObject<TResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                // Network, timeout and JSON errors all end here with the same default, so callers
                // cannot tell them apart from a non-success status.
                return default(TResult);
            }
        }
    }
}
