// Stand-in for the Xam.Plugins.Messaging package (not served by any registry here). A desktop has no phone:
// the dialer prints the number it would call.
using System;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new DesktopMessaging();

        class DesktopMessaging : IMessaging, IPhoneCallTask
        {
            public IPhoneCallTask PhoneDialer => this;

            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null)
            {
                Console.WriteLine("call: " + number + (string.IsNullOrEmpty(name) ? "" : " (" + name + ")"));
            }
        }
    }
}
