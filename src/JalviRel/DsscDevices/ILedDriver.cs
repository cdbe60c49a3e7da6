namespace JalviRel.DsscDevices
{
    /// <summary>
    /// A device controller that drives an LED.
    /// </summary>
    public interface ILedDriver
    {
        ILedDriverSettings Settings { get; }
    }
}
