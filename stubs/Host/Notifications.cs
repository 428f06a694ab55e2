// Stands in for the phone's local notifications (MotonQasida.Interfaces.INotificationManager): a sent
// notification is printed, and at its time (a timer on the UI thread) the phone hands it back to the
// app through ReceiveNotification.
using System;
using MotonQasida.Interfaces;
using MotonQasida.Manage;
using Xamarin.Forms;

namespace MotonQasida.Host
{
    public class Notifications : INotificationManager
    {
        readonly Action<string> print;
        public Notifications(Action<string> print) => this.print = print;

        public event EventHandler NotificationReceived;

        public void Initialize() { }

        public void SendNotification(string title, string message, DateTime? notifyTime = null)
        {
            TimeSpan wait = notifyTime == null || notifyTime <= DateTime.Now ? TimeSpan.Zero : notifyTime.Value - DateTime.Now;
            print($"* notification [{title}]: {message} (in {wait.TotalSeconds:0} s)");
            Device.StartTimer(wait, () => { ReceiveNotification(title, message); return false; });
        }

        public void ReceiveNotification(string title, string message) =>
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
    }
}
