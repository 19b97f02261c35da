/*
 * Carries the index of a selected page to event handlers.
 */
using System;

namespace GaldaVel.Client.CustomEvents
{
    public class PageSelectedEventArgs : EventArgs
    {
        public int Index { get; set; }
    }
}
