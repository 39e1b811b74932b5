/*
 * Holds an old and a new password as plain, unchecked strings.
 */
namespace SELLEREL.model.api_cls
{
    public class change_pwd_cls
    {
        public string OldPassword { get; set; }
        public string Password { get; set; }
    }
}
