/*
 * Carries a single Email string, with no format check.
 */
namespace SELLEREL.model.api_cls
{
    public class forget_pwd
    {
        public string Email { get; set; }
    }
}
