using Xunit;

namespace TestXamarinApp.Tests
{
    public class LoginTests
    {
        [Fact]
        public void TrainerLogsInAndSeesHome()
        {
            using var app = new AppSession();
            var screen = app.LogIn();
            Assert.Contains("PUSH: 1", screen);
            Assert.Contains("=== HomePage", app.Device.Screen);
            Assert.Contains("Welcome", app.Device.Screen);
            Assert.Contains("Asha Rao", app.Device.Screen);
        }
    }
}
