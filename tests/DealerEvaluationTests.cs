/*
 * Tests that drive the dealer evaluation flow through the console device. Each test starts its own
 * AppSession, logs in, moves through screens with "tap", "pick" and "set" commands, and then
 * checks one of three things: the device's screen text, the app's local repositories reached
 * through Local, or what the back end's Store received. OpenProfile gives the usual starting point
 * at a dealer profile, and FillKpis fills every KPI entry. Local goes through the static
 * DependencyService, so these checks depend on tests not running in parallel, which AppSession's
 * assembly attribute ensures.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace TestXamarinApp.Tests
{
    public class DealerEvaluationTests
    {
        /// <summary>
        /// The eight KPI entry names in screen order. FillKpis and
        /// KpiSaveNamesTheFirstMissingFigureInScreenOrder pair them by index with their values and
        /// alert messages, so all three arrays must keep the same order.
        /// </summary>
        static readonly string[] KpiFields = { "newEnquiries", "conversionPer", "testridePer", "lostPer", "totalRetail", "financePer", "insurancePer", "accessoriesSalePer" };

        /// <summary>
        /// Reads the running session's local database through the app's own repositories, so a test
        /// can check what a screen saved without going through the UI.
        /// </summary>
        static iMyInterface Local => DependencyService.Get<iMyInterface>();

        // Logs in and opens the profile of Northgate Motors under schedule 101 (appointment 2).
        static AppSession OpenProfile()
        {
            var app = new AppSession();
            app.LogIn();
            // The second appointment is schedule 101 at dealer 1, as
            // PickingAnAppointmentActivatesItsScheduleAndListsItsDealer checks. The first dealer
            // row then opens its profile.
            app.Do("tap Dealer Evaluation", "pick DealerschedulePageView 2", "pick list_dealerList 1");
            // The caller owns the session and disposes it with "using var", which stops the back
            // end and deletes the home folder.
            return app;
        }

        /// <summary>
        /// Turns each value into a set command for the field at the same index, e.g. index 7 gives
        /// "set txt_accessoriesSalePer 7000". The stored tuple in MonthlyKpisAreStoredAndShownAgain
        /// shows that this field lands in AverageSalesPerCar.
        /// </summary>
        static readonly string[] FillKpis = new[] { "40", "10", "30", "5", "12", "50", "60", "7000" }.Select((v, i) => $"set txt_{KpiFields[i]} {v}").ToArray();

        [Fact]
        public void PickingAnAppointmentActivatesItsScheduleAndListsItsDealer()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap Dealer Evaluation", "pick DealerschedulePageView 2");
            Assert.StartsWith("=== DealerList \"Northgate Motors\"", app.Device.Screen);
            // The row shows the schedule's day, its month, and the dealer's name, code and city.
            Assert.Contains("1. 07 | Dec | Northgate Motors | D001 | Riverton", app.Device.Screen);
            // After the pick, 101 is the only schedule id with currentSchedule "Active" in the
            // local schedule support table.
            Assert.Equal(new[] { 101 }, Local.scheduleSupportModelRepository().Get().Result.Where(x => x.currentSchedule == "Active").Select(x => x.ScheduleId).Distinct());
            app.Do("pick list_dealerList 1");
            Assert.StartsWith("=== dealerProfile \"Northgate Motors\"", app.Device.Screen);
        }

        [Fact]
        public void DealerProfileShowsItsParametersReloadsAndGoesHome()
        {
            using var app = OpenProfile();
            var screen = app.Device.Screen;
            Assert.Contains("label lbl_name: Northgate Motors", screen);
            Assert.Contains("label lbl_code: D001", screen);
            Assert.Contains("label lbl_address: Riverton", screen);
            Assert.Contains("1. minus.png | GLMS Usage & Registration", screen);
            Assert.Contains("7. minus.png | Comments", screen);
            // The profile lists exactly seven parameters; there is no eighth row.
            Assert.DoesNotContain("  8. ", screen);
            var comments = Local.dESkillParametersRepository().Get().Result.Single(x => x.DealerId == 1 && x.ScheduleId == 101 && x.DealerParameterId == 7);
            comments.StatusImg = "check_true.png";
            // The status is changed in the repository rather than through a screen, so the next
            // tap can only show it if the list reloads from the local database.
            Local.dESkillParametersRepository().Update(comments).Wait();
            Assert.Contains("7. check_true.png | Comments", app.Do("tap lst_evalParameters"));
            app.Do("tap homebtn");
            Assert.StartsWith("=== HomePage", app.Device.Screen);
        }

        [Fact]
        public void ParameterAnswersAreStoredAndShownAgain()
        {
            using var app = OpenProfile();
            app.Do("pick lst_evalParameters 1");
            Assert.StartsWith("=== dealerEvaluationQuestion \"GLMS Usage & Registration\"", app.Device.Screen);
            // Questions start "off" until they are answered and saved.
            Assert.Contains("1. GLMS is operational | off", app.Device.Screen);
            Assert.Contains("2. All staff are registered in GLMS | off", app.Device.Screen);
            app.Do("set answer 2 on", "tap btn_save");
            Assert.StartsWith("=== dealerProfile", app.Device.Screen);
            Assert.Contains("1. check_true.png | GLMS Usage & Registration", app.Device.Screen);
            var answers = Local.DEAnswerRepository().Get().Result.OrderBy(x => x.QuestionId).ToList();
            // The unanswered first question is still stored, as false, so saving writes one row
            // per question.
            Assert.Equal(new[] { false, true }, answers.Select(x => x.Answer));
            // Each answer row is keyed by dealer 1, schedule 101 and parameter 1.
            Assert.All(answers, x => Assert.Equal((1L, 101L, 1L), (x.DealerId, x.ScheduleId, x.Parameters)));
            Assert.Contains("2. All staff are registered in GLMS | on", app.Do("pick lst_evalParameters 1"));
        }

        [Fact]
        public void MonthlyKpisAreStoredAndShownAgain()
        {
            using var app = OpenProfile();
            app.Do("pick lst_evalParameters 6");
            Assert.StartsWith("=== MonthlyKPIs \"Monthly KPI - Sales\"", app.Device.Screen);
            app.Do(FillKpis);
            app.Do("tap btn_save");
            Assert.Contains("6. check_true.png | Monthly KPI - Sales", app.Device.Screen);
            var kpi = Local.dEKPIMonthlyRepository().Get().Result.Single();
            Assert.Equal(("40", "10", "30", "5", "12", "50", "60", "7000"), (kpi.NewEnquiries, kpi.Conversion, kpi.TestRide, kpi.Lost, kpi.Retail, kpi.FinancePenetration, kpi.InsurancePenetration, kpi.AverageSalesPerCar));
            Assert.Equal((1L, 101L), (kpi.DealerId, kpi.ScheduleId));
            app.Do("pick lst_evalParameters 6");
            // Reopening the KPI page loads the saved row back into its entries.
            Assert.Contains("entry txt_testridePer: 30", app.Device.Screen);
            Assert.Contains("entry txt_accessoriesSalePer: 7000", app.Device.Screen);
        }

        [Fact]
        public void CommentsAreStoredAndShownAgain()
        {
            using var app = OpenProfile();
            app.Do("pick lst_evalParameters 7");
            Assert.StartsWith("=== Comments \"Comments\"", app.Device.Screen);
            app.Do("set txt_keyPositive Good walk-ins", "set txt_escalationRequired Stock delays", "set txt_bestPractice Daily huddle", "tap btn_save");
            Assert.Contains("7. check_true.png | Comments", app.Device.Screen);
            var stored = Local.dECommentsRepository().Get().Result.Single();
            Assert.Equal(("Good walk-ins", "Stock delays", "Daily huddle", 1L, 101L), (stored.KeyPositive, stored.EscalationChallenges, stored.BestPractice, stored.DealerId, stored.ScheduleId));
            Assert.Contains("editor txt_bestPractice: Daily huddle", app.Do("pick lst_evalParameters 7"));
        }

        [Fact]
        public void SubmitPostsTheEvaluationAndTheDealerIsThenRefused()
        {
            using var app = OpenProfile();
            app.Do("pick lst_evalParameters 1", "set answer 1 on", "tap btn_save", "pick lst_evalParameters 7", "set txt_keyPositive Good walk-ins", "tap btn_save", "pick lst_evalParameters 6");
            app.Do(FillKpis);
            app.Do("tap btn_save", "offline");
            // When offline, submitting shows the connection alert and posts nothing to the back
            // end.
            Assert.Contains("ALERT: OOPs something went wrong: You might not have a working internet connection.", app.Do("tap btn_submitEvaluationButton"));
            Assert.Empty(app.Store.Posted);
            app.Do("online", "tap btn_submitEvaluationButton");
            Assert.StartsWith("=== DealerList", app.Device.Screen);
            // The back end adds the ScheduleId of every posted DealerEvaluation item to
            // EvaluatedSchedules, so only schedule 101 is marked as done.
            Assert.Equal(new[] { 101L }, app.Store.EvaluatedSchedules);
            // Posted keeps one raw JSON array for each "DealerEvaluation/" + type, and Single
            // shows that each kind was posted exactly once.
            Assert.Contains("\"Answer\":true", app.Store.Posted["DealerEvaluation/DEAnswers"].Single());
            Assert.Contains("\"AverageSalesPerCar\":\"7000\"", app.Store.Posted["DealerEvaluation/DEKPIMonthly"].Single());
            Assert.Contains("Good walk-ins", app.Store.Posted["DealerEvaluation/DEComments"].Single());
            Assert.Contains("ALERT: Alert: Evaluation Already Done.", app.Do("pick list_dealerList 1"));
            // The refusal still holds after going home and reopening the same appointment and
            // dealer.
            Assert.Contains("ALERT: Alert: Evaluation Already Done.", app.Do("tap homebtn", "tap Dealer Evaluation", "pick DealerschedulePageView 2", "pick list_dealerList 1"));
        }

        [Fact]
        public void KpiSaveNamesTheFirstMissingFigureInScreenOrder()
        {
            using var app = OpenProfile();
            app.Do("pick lst_evalParameters 6");
            // With every field empty, saving shows the general alert rather than naming a field.
            Assert.Contains("ALERT: Alert: Please Enter Monthly KPI Details.", app.Do("tap btn_save"));
            var messages = new[] { "New Enquiries", "Percentage Conversion", "Percentage Test Ride", "Percentage Lost", "Total Retail", "Percentage Finance Penetration", "Percentage Insurance Penetration", "Average Accessories Sales Per Car" };
            for (int i = 0; i < KpiFields.Length; i++)
            {
                // In round i only field i is cleared and the rest are set to "1". For example, i =
                // 2 clears txt_testridePer and expects "Percentage Test Ride is required.", which
                // ties each message to its own field.
                app.Do(KpiFields.Select((f, j) => $"set txt_{f} {(i == j ? "" : "1")}").ToArray());
                Assert.Contains($"ALERT: Alert: {messages[i]} is required.", app.Do("tap btn_save"));
            }
            Assert.StartsWith("=== MonthlyKPIs", app.Device.Screen);
            // None of the refused saves left a KPI row behind.
            Assert.Empty(Local.dEKPIMonthlyRepository().Get().Result);
        }

        [Fact]
        public void WorkBelongsToItsScheduleAndResavingReplacesIt()
        {
            using var app = OpenProfile();
            // Parameter 1 is saved twice, first with answer 2 on and then with answer 1 on.
            app.Do("pick lst_evalParameters 1", "set answer 2 on", "tap btn_save", "pick lst_evalParameters 1", "set answer 1 on", "tap btn_save", "pick lst_evalParameters 6");
            app.Do(FillKpis);
            app.Do("tap btn_save", "pick lst_evalParameters 6", "set txt_newEnquiries 41", "tap btn_save");
            // There are still only two rows and both are true. The second save therefore started
            // from the stored answers and replaced the rows rather than adding new ones.
            Assert.Equal(new[] { true, true }, Local.DEAnswerRepository().Get().Result.Select(x => x.Answer));
            // A single row holding the new figure shows that saving the KPIs again replaces the
            // row.
            Assert.Equal("41", Local.dEKPIMonthlyRepository().Get().Result.Single().NewEnquiries);
            // Appointment 4 is a different schedule (21 Dec) at the same dealer.
            app.Do("tap homebtn", "tap Dealer Evaluation", "pick DealerschedulePageView 4");
            Assert.Contains("1. 21 | Dec | Northgate Motors | D001 | Riverton", app.Device.Screen);
            app.Do("pick list_dealerList 1");
            // The other schedule's profile starts blank, so the saved work belongs to schedule 101
            // only.
            Assert.Contains("1. minus.png | GLMS Usage & Registration", app.Device.Screen);
            Assert.Contains("2. All staff are registered in GLMS | off", app.Do("pick lst_evalParameters 1"));
            // "back" returns to the profile first. The empty text after the colon means the KPI
            // entry for this schedule is empty.
            Assert.Contains("entry txt_newEnquiries:\n", app.Do("back", "pick lst_evalParameters 6"));
            app.Do("tap homebtn", "tap Dealer Evaluation", "pick DealerschedulePageView 2", "pick list_dealerList 1");
            // Going back to schedule 101 still shows its KPIs as done.
            Assert.Contains("6. check_true.png | Monthly KPI - Sales", app.Device.Screen);
        }
    }
}
