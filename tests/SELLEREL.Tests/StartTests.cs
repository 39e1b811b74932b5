using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>The start (issue 3): home page, bottom bar, connection and version popups.</summary>
    public class StartTests
    {
        [Fact]
        public void Home_lists_the_landing_tiles()
        {
            var app = AppSession.Start();
            Assert.Contains("find-a-tea.jpg", app.Last);
        }

        [Fact]
        public void Account_opens_my_account_once_signed_in()
        {
            var app = AppSession.Start();
            app.SignIn();
            Assert.Contains("== My_account_sign_in", app.Last);
        }
    }
}
