/*
 * Carries one string message, fixed at construction, for the updater's log event.
 */
using System;

namespace Melradex.Software.Shared.Tools.Update
{
    public class StringEventArgs : EventArgs
    {
        private string msg;
        public string Msg { get { return msg; } }

        public StringEventArgs(string msg)
        {
            this.msg = msg;
        }
    }
}
