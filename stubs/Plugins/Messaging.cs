// Stand-in for Plugin.Messaging: the mail composer and the dialer write what they were handed
// to the phone's output.
using System;
using Plugin.Messaging;

namespace Plugin.Messaging
{
    public interface IEmailTask
    {
        void SendEmail(string to, string subject, string message);
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        static readonly Lazy<IMessaging> implementation = new Lazy<IMessaging>(() => new DeviceMessaging());

        public static IMessaging Current => implementation.Value;

        class DeviceMessaging : IMessaging, IEmailTask, IPhoneCallTask
        {
            public IEmailTask EmailMessenger => this;
            public IPhoneCallTask PhoneDialer => this;

            public void SendEmail(string to, string subject, string message)
            {
                Console.WriteLine("email: to=" + to + " subject=" + subject + " body=" + message.Replace(Environment.NewLine, "\\n"));
            }

            /// <summary>
            /// Always true here, whereas the real dialer reports whether the device can place
            /// calls.
            /// </summary>
            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null)
            {
                Console.WriteLine("dial: " + number);
            }
        }
    }
}
