using System.Collections.Generic;

namespace JalviRel.DsscDevices
{
    /// <summary>
    /// A device that can list the devices attached and be pointed at one of them.
    /// </summary>
    public interface IDeviceSearch
    {
        // Returns the address of each device found, mapped to a description for the user

        IDictionary<string, string> Search();

        void SetAddress(string Address);
    }
}
