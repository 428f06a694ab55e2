using System;

namespace MotonQasida.Manage
{
    /// <summary>
    /// A received notification: its title and the message NotificationPanel shows.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
