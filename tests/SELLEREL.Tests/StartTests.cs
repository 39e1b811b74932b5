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
    }
}
