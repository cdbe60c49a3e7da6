using System;

namespace JalviRel.DsscDevices
{
    /// <summary>
    /// A device the host program loads, connects to and shows in its property grid.
    /// </summary>
    public interface IDeviceController
    {
        string Name { get; }

        string Description { get; }

        // The object the host shows in its property grid

        object Settings { get; }

        // The settings as text, so the host can save and restore them

        string SerialisedSettings { get; set; }

        ParameterCollection Parameters { get; }

        void Connect();

        void Disconnect();

        bool IsConnected { get; }

        event EventHandler NewValues;

        event EventHandler SetPointReached;
    }
}
