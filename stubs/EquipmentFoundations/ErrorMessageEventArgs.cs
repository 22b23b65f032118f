// Stand-in for the maker's XD_BasicCommunication library (not served by any registry): only what DwsPlc calls.
using System;

namespace XD_BasicCommunication
{
    /// <summary>
    /// A connection error: ErrorID -2 is a lost link.
    /// </summary>
    public class ErrorMessageEventArgs : EventArgs
    {
        public int ErrorID { get; set; }
        public String Message { get; set; }
    }
}
