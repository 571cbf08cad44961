/*
 * Entity Framework Core context over one SQLite file whose path comes from the constructor, with
 * one DbSet per stored model type. Building an instance creates the database and its tables when
 * the file has none, so each repository that builds its own context can query at once.
 */
using Microsoft.EntityFrameworkCore;
using TestXamarinApp.Model;

namespace SqlLiteApp.Standard
{
    public class DrabetixContext : DbContext
    {
        /// <summary>
        /// Path of the SQLite file; OnConfiguring reads it, so it must be set before the context
        /// first touches the database.
        /// </summary>
        private readonly string _dbPath;

        public DbSet<UserModel> users { get; set; }
        public DbSet<Schedule> schedule { get; set; }
        public DbSet<DealerModel> dealerModels { get; set; }
        public DbSet<EmployeeModel> employeeModels { get; set; }
        public DbSet<Questions> questions { get; set; }
        public DbSet<SkillMatrics> skillMatrics { get; set; }
        public DbSet<Answers> answersModel { get; set; }
        public DbSet<KPIParameters> KPIParametersModel { get; set; }
        public DbSet<DEAnswers> DEAnswers { get; set; }
        public DbSet<DEQuestions> DEQuestions { get; set; }
        public DbSet<LoginModel> LoginModel { get; set; }
        public DbSet<DEKPIMonthly> dEKPIMonthlyModel { get; set; }
        public DbSet<DEComments> DECommentsModel { get; set; }
        public DbSet<ScheduleSupportModel> scheduleSupport { get; set; }
        public DbSet<TrainerAttendanceModel> trainerAttendanceModel { get; set; }
        public DbSet<DealerSkillParameters> DealerSkillParametersModel { get; set; }
        public DbSet<LoginUserModel> loginUserModels { get; set; }
        public DbSet<SA_KPIModel> sA_KPIModels { get; set; }
        public DbSet<CRM_KPIModel> cRM_KPIModels { get; set; }
        public DbSet<JC_KPIModel> jC_KPIModels { get; set; }


        public DrabetixContext(string dbPath)        
        {
            _dbPath = dbPath;
            // EnsureCreated configures the context, which calls OnConfiguring, so _dbPath is
            // assigned first; an existing database is left as it is.
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder
                .UseSqlite($"Filename={_dbPath}");
        }
       
        

    }
}
