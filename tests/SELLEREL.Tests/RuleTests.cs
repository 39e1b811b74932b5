using SELLEREL;
using Xunit;

namespace SELLEREL.Tests
{
    /// <summary>The rules that the pages rest on, called as the pages call them.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("email", "member@tea.com.sg", "success")]
        [InlineData("email", "member@tea.shop", "success")]
        [InlineData("phone", "6591234567", "success")]
        [InlineData("phone", "91234", "error")]
        [InlineData("email", null, "error")]
        public void Validate_accepts_emails_and_ten_digit_phones(string type, string text, string expected)
        {
            Assert.Equal(expected, App.validate(type, text));
        }
    }
}
