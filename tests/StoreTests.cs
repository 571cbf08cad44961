/*
 * Tests the repositories directly through iMyInterface: removing after adding, adding after a
 * failed add, updating after a failed update, adding the same row twice, and finding answers by
 * staff. Saved opens a separate context on the database file, so checks and setup bypass whatever
 * the repositories' own contexts track. The generic helpers take repository methods as delegates,
 * so one body covers many entity types. The login repositories take a single row, so their Add is
 * adapted with l.Single().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TestXamarinApp.Model;
using Xamarin.Forms;
using Xunit;

namespace TestXamarinApp.Tests
{
    public class StoreTests
    {
        // The database file through a context of its own, past the repositories' contexts.
        static SqlLiteApp.Standard.DrabetixContext Saved() => new(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db"));

        /// <summary>
        /// key(row) is read only after Add has run, so a key set on the row during the save is the
        /// one passed to Remove.
        /// </summary>
        static bool AddedThenRemoved<T>(T row, Func<List<T>, Task<bool>> add, Func<T, long> key, Func<long, Task<bool>> remove)
        {
            add(new() { row }).Wait();
            return remove(key(row)).Result;
        }

        [Fact]
        public void RemovingAStoredRowReportsItRemoved()
        {
            using var app = new AppSession();
            var store = DependencyService.Get<iMyInterface>();
            Assert.True(AddedThenRemoved(new DEQuestions { QuestionId = 1 }, store.dEQuestionsRepository().Add, x => x.Id, store.dEQuestionsRepository().Remove));
            Assert.True(AddedThenRemoved(new EmployeeModel { EmployeeName = "E", EmployeeId = 7 }, store.employeeRepository().Add, x => x.EmployeeId, store.employeeRepository().Remove));
            Assert.True(AddedThenRemoved(new KPIParameters(), store.kPIParametersRepository().Add, x => x.Id, store.kPIParametersRepository().Remove));
            Assert.True(AddedThenRemoved(new ScheduleSupportModel { DealerName = "D" }, store.scheduleSupportModelRepository().Add, x => x.Id, store.scheduleSupportModelRepository().Remove));
            Assert.True(AddedThenRemoved(new DealerSkillParameters { DealerParameterId = 1 }, store.dESkillParametersRepository().Add, x => x.Id, store.dESkillParametersRepository().Remove));
            Assert.True(AddedThenRemoved(new LoginModel { userName = "u" }, l => store.loginRepository().Add(l.Single()), x => x.Id, store.loginRepository().Remove));
            Assert.True(AddedThenRemoved(new LoginUserModel(), l => store.loginUserDetailRepository().Add(l.Single()), x => x.Id, store.loginUserDetailRepository().Remove));
            Assert.True(AddedThenRemoved(new Questions { QuestionId = 1 }, store.questionRepository().Add, x => x.Id, store.questionRepository().Remove));
            // Every table touched above must be empty when read through a fresh context. This
            // proves the rows were really deleted, not only reported removed.
            using var db = Saved();
            Assert.Empty(db.DEQuestions.AsEnumerable<object>().Concat(db.employeeModels).Concat(db.KPIParametersModel).Concat(db.scheduleSupport)
                .Concat(db.DealerSkillParametersModel).Concat(db.LoginModel).Concat(db.loginUserModels).Concat(db.questions));
        }

        // A row whose Id is already stored fails the save; the repository's next add still saves.
        static void AddAfterAFailedAdd<T>(Func<List<T>, Task<bool>> add, Func<long, T> row)
        {
            // Row 1001 is seeded through a separate context, so the repository learns of it only
            // when its own save clashes. The next add with Id 1002 must succeed, which shows the
            // clashing row was not left pending to fail every later save.
            using (var db = Saved()) { db.Add(row(1001)); db.SaveChanges(); }
            Assert.False(add(new() { row(1001) }).Result);
            Assert.True(add(new() { row(1002) }).Result);
        }

        [Fact]
        public void AFailedAddLeavesLaterAddsWorking()
        {
            using var app = new AppSession();
            var store = DependencyService.Get<iMyInterface>();
            AddAfterAFailedAdd(store.answersRepository().Add, id => new Answers { Id = id });
            AddAfterAFailedAdd(store.DEAnswerRepository().Add, id => new DEAnswers { Id = id });
            AddAfterAFailedAdd(store.dECommentsRepository().Add, id => new DEComments { Id = id });
            // A new Guid for each dealer keeps DealerCode distinct, so the first add clashes only
            // on the Id.
            AddAfterAFailedAdd(store.dealerRepository().Add, id => new DealerModel { Id = id, DealerName = "D", DealerCode = Guid.NewGuid().ToString() });
        }

        // With inserts refused the update fails and the stored row stays; allowed again, the update saves.
#pragma warning disable EF1003 // table names are the test's own
        static void FailedUpdateKeepsTheRow<T>(string table, Func<List<T>, Task<bool>> add, Func<T, Task<bool>> update, Func<long, T> row)
        {
            Assert.True(add(new() { row(1001) }).Result);
            using var db = Saved();
            // The SQLite trigger aborts every INSERT into the table. An Update expected to fail
            // under it must write through an insert.
            db.Database.ExecuteSqlRaw("CREATE TRIGGER refuse BEFORE INSERT ON " + table + " BEGIN SELECT RAISE(ABORT, 'refused'); END");
            Assert.False(update(row(1001)).Result);
            // SqlQueryRaw with a scalar type needs the column aliased as Value. Reading only Id
            // 1001 shows the failed update left the original row and added none.
            Assert.Equal(new[] { 1001L }, db.Database.SqlQueryRaw<long>("SELECT Id AS Value FROM " + table).ToList());
            db.Database.ExecuteSqlRaw("DROP TRIGGER refuse");
            // With the trigger dropped, the same update succeeds, so the failed attempt left
            // nothing behind in the repository.
            Assert.True(update(row(1001)).Result);
        }
#pragma warning restore EF1003

        [Fact]
        public void AFailedUpdateKeepsTheStoredRow()
        {
            using var app = new AppSession();
            var store = DependencyService.Get<iMyInterface>();
            FailedUpdateKeepsTheRow("answersModel", store.answersRepository().Add, store.answersRepository().Update, id => new Answers { Id = id });
            FailedUpdateKeepsTheRow("cRM_KPIModels", store.CRM_KPIRepository().Add, store.CRM_KPIRepository().Update, id => new CRM_KPIModel { Id = id });
            FailedUpdateKeepsTheRow("DEAnswers", store.DEAnswerRepository().Add, store.DEAnswerRepository().Update, id => new DEAnswers { Id = id });
            FailedUpdateKeepsTheRow("DECommentsModel", store.dECommentsRepository().Add, store.dECommentsRepository().Update, id => new DEComments { Id = id });
        }

        static void AddedTwice<T>(Func<List<T>, Task<bool>> add, Func<T> row)
        {
            // Both adds must report success. For CRM_KPIModel the second row repeats the fixed Id
            // 1001, and the answers, DE answers, DE comments and dealer repositories in
            // AFailedAddLeavesLaterAddsWorking refuse such a row.
            Assert.True(add(new() { row() }).Result);
            Assert.True(add(new() { row() }).Result);
        }

        [Fact]
        public void AddingStoredRowsAgainReportsThemSaved()
        {
            using var app = new AppSession();
            var store = DependencyService.Get<iMyInterface>();
            AddedTwice(store.dEQuestionsRepository().Add, () => new DEQuestions { QuestionId = 1 });
            AddedTwice(store.dESkillParametersRepository().Add, () => new DealerSkillParameters { DealerParameterId = 1 });
            AddedTwice(store.CRM_KPIRepository().Add, () => new CRM_KPIModel { Id = 1001 });
            AddedTwice(store.dealerRepository().Add, () => new DealerModel { DealerName = "D" });
            AddedTwice(store.employeeRepository().Add, () => new EmployeeModel { EmployeeName = "E" });
            AddedTwice(store.questionRepository().Add, () => new Questions { QuestionId = 1 });
            AddedTwice(store.scheduleRepository().Add, () => new Schedule { DealerName = "D" });
            AddedTwice(store.scheduleSupportModelRepository().Add, () => new ScheduleSupportModel { DealerName = "D" });
            AddedTwice(store.skillMatricesRepository().Add, () => new SkillMatrics { SkillMatrixId = 1 });
            AddedTwice(l => store.loginRepository().Add(l.Single()), () => new LoginModel { userName = "u" });
        }

        [Fact]
        public void AnswersAreFoundByStaff()
        {
            using var app = new AppSession();
            var store = DependencyService.Get<iMyInterface>();
            // Two answers are stored with StaffId 1 and 2, and GetBySEId(2) must return only the
            // one whose StaffId is 2.
            store.answersRepository().Add(new() { new Answers { StaffId = 1 }, new Answers { StaffId = 2 } }).Wait();
            Assert.Equal(new[] { 2L }, store.answersRepository().GetBySEId(2).Result.Select(x => x.StaffId));
        }
    }
}
