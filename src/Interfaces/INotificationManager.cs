/*
 * Declares a notification service that sends titled messages, either immediately or at an optional
 * DateTime, and exposes a NotificationReceived event alongside ReceiveNotification.
 */
using System;

namespace MotonQasida.Interfaces
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;

        void Initialize();

        void SendNotification(string title, string message, DateTime? notifyTime = null);

        void ReceiveNotification(string title, string message);
    }
}
