using System;

namespace JalviRel.DsscDevices
{
    /// <summary>
    /// An exception whose message is meant to be shown to the user.
    /// </summary>
    public class DeviceUserMsgException : Exception
    {
        public DeviceUserMsgException(string message)
            : base(message)
        {
        }

        public DeviceUserMsgException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
