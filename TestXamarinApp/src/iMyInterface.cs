/*
 * Serves as a single access point for the app's storage and image helpers. Each factory method
 * returns one repository interface, and callers then use that repository's asynchronous methods to
 * read and write its records. The two byte-array methods round out the set for image data.
 */
using TestXamarinApp.Interfaces;

namespace TestXamarinApp
{
    public interface iMyInterface
    {
        IScheduleRepository scheduleRepository();
        IEmployeeRepository employeeRepository();
        IDealerRepository dealerRepository();
        IQuestionRepository questionRepository();
        ISkillMatricesRepository skillMatricesRepository();
        IAnswersRepository answersRepository();
        IKPIParametersRepository kPIParametersRepository();
        IDEAnswerRepository DEAnswerRepository();
        ILoginRepository loginRepository();
        IDEQuestionsRepository dEQuestionsRepository();
        IDEKPIMonthlyRepository dEKPIMonthlyRepository();
        IDECommentsRepository dECommentsRepository();
        IScheduleSupportModelRepository scheduleSupportModelRepository();
        ITrainerAttendanceModelRepository trainerAttendanceModelRepository();
        IDESkillParametersRepository dESkillParametersRepository();
        ILoginUserDetailRepository loginUserDetailRepository();

        ISA_KPIRepository iSA_KPIRepository();

        ICRM_KPIRepository CRM_KPIRepository();
        IJC_KPIRepository jC_KPIRepository();

       /// <summary>
       /// Takes an image location string and returns a byte array, the same type as
       /// EmployeeModel.uploadedPic.
       /// </summary>
       byte[] ToByteArray(string imageLocation);
       /// <summary>
       /// Takes raw image bytes plus a target width and height as floats and returns a new byte
       /// array.
       /// </summary>
       byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
