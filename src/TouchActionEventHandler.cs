using System;
using Xamarin.Essentials;

namespace MotonQasida
{
    /// <summary>
    /// Delegate type for handling Touch events
    /// </summary>
    public delegate void TouchActionEventHandler(System.Object sender, TouchActionEventArgs args);

    /// <summary>
    /// Indicates the type of touch being reported.
    /// </summary>
    public enum TouchActionType
    {
        /// <summary>
        /// Indicates a touch has entered into the view. This is similar to an stylus or finger hover down.
        /// </summary>
        Entered,
        /// <summary>
        /// Indicates a touch down event.
        /// </summary>
        Pressed,
        /// <summary>
        /// Indicates a touch moved.
        /// </summary>
        Moved,
        /// <summary>
        /// Indicates a touch up event.
        /// </summary>
        Released,
        /// <summary>
        /// Indicates a touch has left the view. This is similar to an stylus or finger hover up.
        /// </summary>
        Exited,
        /// <summary>
        /// Indicates that the touch input was cancelled and will not result in a gesture or action.
        /// </summary>
        Cancelled
    }
}
