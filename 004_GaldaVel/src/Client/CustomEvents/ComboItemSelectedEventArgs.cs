/*
 * Carries the text and index of a chosen combo item to handlers.
 */
using System;

namespace GaldaVel.Client.CustomEvents
{
    public class ComboItemSelectedEventArgs : EventArgs
    {
        public string Text { get; set; }
        public int Index { get; set; }
    }
}
