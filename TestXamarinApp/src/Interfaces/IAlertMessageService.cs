/*
 * Declares a single alert call that takes a message body string.
 */
namespace TestXamarinApp.Interfaces
{
    public interface IAlertMessageService
    {
        // For Messages  
        void alert(string body);
    }
}
