/*
 * Serves as the app's single source of data access and image helpers: the host registers one
 * instance with DependencyService, and each accessor lazily builds a repository bound to the same
 * database path, which the constructor computes once. Because the instance is a singleton and
 * every field keeps the repository it was first given, each repository and the database context it
 * opens live for the whole run. The image methods are independent of the repositories and only
 * read a file or re-encode bytes with SkiaSharp.
 */
using System;
using System.IO;
using SkiaSharp;
using TestXamarinApp.Interfaces;

namespace SqlLiteApp.Standard
{
    /// <summary>
    /// Hands out one repository of each kind, all on DrabetixDB.db in the MyDocuments folder, and
    /// does the image work with SkiaSharp.
    /// </summary>
    public class MyInterfaceImplementation : TestXamarinApp.iMyInterface
    {
        /// <summary>
        /// Full path of the database file, fixed at construction; every repository below receives
        /// this same string, so they all read and write one file through separate contexts.
        /// </summary>
        private readonly string _dbPath;
        /// <summary>
        /// Each of these fields stays null until its accessor first runs and then keeps that
        /// instance, so each repository tracks its own entities and sees another repository's
        /// changes only once they are saved.
        /// </summary>
        private IScheduleRepository _scheduleRepository;
        private IEmployeeRepository _employeeRepository;
        private IDealerRepository _dealerRepository;
        private IQuestionRepository _questionRepository;
        private ISkillMatricesRepository _skillMatricesRepository;
        private IAnswersRepository _answersRepository;
        private IKPIParametersRepository _kPIParametersRepository;
        private IDEAnswerRepository _dEAnswerRepository;
        private ILoginRepository _loginRepository;
        private IDEQuestionsRepository _dEQuestionsRepository;
        private IDEKPIMonthlyRepository _dEKPIMonthlyRepository;
        private IDECommentsRepository _dECommentsRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        private ITrainerAttendanceModelRepository _trainerAttendanceModelRepository;
        private IDESkillParametersRepository _dESkillParametersRepository;
        private ILoginUserDetailRepository _loginUserDetailRepository;
        private ISA_KPIRepository _sA_KPIRepository;
        private ICRM_KPIRepository _cRM_KPIRepository;
        private IJC_KPIRepository _jC_KPIRepository;

        public MyInterfaceImplementation()
        {
            // Create makes the folder when it is missing, so the repositories that look the folder
            // up themselves find it too and open the same file.
            _dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "DrabetixDB.db");
        }

        // Each repository is created on first use and the same instance is returned afterwards.
        public IScheduleRepository scheduleRepository() => _scheduleRepository ??= new ScheduleRepository(_dbPath);
        public IEmployeeRepository employeeRepository() => _employeeRepository ??= new EmployeeRepository(_dbPath);
        public IDealerRepository dealerRepository() => _dealerRepository ??= new DealerRepository(_dbPath);
        public IQuestionRepository questionRepository() => _questionRepository ??= new QuestionRepository(_dbPath);
        public ISkillMatricesRepository skillMatricesRepository() => _skillMatricesRepository ??= new SkillMatricesRepository(_dbPath);
        public IAnswersRepository answersRepository() => _answersRepository ??= new AnswersRepository(_dbPath);
        public IKPIParametersRepository kPIParametersRepository() => _kPIParametersRepository ??= new KPIParametersRepository(_dbPath);
        public IDEAnswerRepository DEAnswerRepository() => _dEAnswerRepository ??= new DEAnswerRepository(_dbPath);
        public ILoginRepository loginRepository() => _loginRepository ??= new LoginRepository(_dbPath);
        public IDEQuestionsRepository dEQuestionsRepository() => _dEQuestionsRepository ??= new DEQuestionsRepository(_dbPath);
        public IDEKPIMonthlyRepository dEKPIMonthlyRepository() => _dEKPIMonthlyRepository ??= new DEKPIMonthlyRepository(_dbPath);
        public IDECommentsRepository dECommentsRepository() => _dECommentsRepository ??= new DECommentsRepository(_dbPath);
        public IScheduleSupportModelRepository scheduleSupportModelRepository() => _scheduleSupportModelRepository ??= new ScheduleSupportModelRepository(_dbPath);
        public ITrainerAttendanceModelRepository trainerAttendanceModelRepository() => _trainerAttendanceModelRepository ??= new TrainerAttendanceModelRepository(_dbPath);
        public IDESkillParametersRepository dESkillParametersRepository() => _dESkillParametersRepository ??= new DESkillParametersRepository(_dbPath);
        public ILoginUserDetailRepository loginUserDetailRepository() => _loginUserDetailRepository ??= new LoginUserDetailRepository(_dbPath);
        public ISA_KPIRepository iSA_KPIRepository() => _sA_KPIRepository ??= new SA_KPIRepository(_dbPath);
        public ICRM_KPIRepository CRM_KPIRepository() => _cRM_KPIRepository ??= new CRM_KPIRepository(_dbPath);
        public IJC_KPIRepository jC_KPIRepository() => _jC_KPIRepository ??= new JC_KPIRepository(_dbPath);

        /// <summary>
        /// Reads the whole file into memory in one call; a missing path makes File.ReadAllBytes
        /// throw, and nothing here catches it.
        /// </summary>
        public byte[] ToByteArray(string imageLocation)
        {
            return File.ReadAllBytes(imageLocation);
        }

        /// <summary>
        /// Width and height are truncated to whole pixels, so 120.7 by 80.2 becomes 120 by 80, and
        /// the image is scaled to exactly that size without regard to its original aspect ratio.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            // The nested usings dispose the native Skia objects in reverse order once the bytes
            // are out; linear filtering smooths the scaled pixels, and the result is re-encoded as
            // JPEG at quality 90 whatever the input format was.
            using (var original = SKBitmap.Decode(imageData))
            using (var resized = original.Resize(new SKImageInfo((int)width, (int)height), new SKSamplingOptions(SKFilterMode.Linear)))
            using (var image = SKImage.FromBitmap(resized))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
            {
                // ToArray copies the encoded bytes into a managed array while the data object is
                // still alive, before the using blocks release it.
                return data.ToArray();
            }
        }
    }
}
