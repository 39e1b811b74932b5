/*
 * Sharing contract that takes a subject, message text and a Xamarin.Forms ImageSource in one call.
 */
using Xamarin.Forms;

namespace SELLEREL.interface_dependancy
{
    public interface IShare
    {
        void Share_local(string subject, string message, ImageSource image);
    }
}
