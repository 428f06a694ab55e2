/*
 * Defines a routing effect that passes touch reports from platform code to subscribers of its
 * TouchAction event. It also defines the event data: a touch id, the action type, the location and
 * whether the touch is still in contact.
 */
using System;
using Xamarin.Forms;

namespace MotonQasida
{
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }

        public bool IsInContact { private set; get; }
    }
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        /// <summary>
        /// Xamarin.Forms resolves this name to the platform effect exported under the same
        /// resolution group and name, so the two strings must match.
        /// </summary>
        public TouchEffect() : base("XamarinDocs.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        /// <summary>
        /// Raises TouchAction with the element as sender. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }

    }
}
