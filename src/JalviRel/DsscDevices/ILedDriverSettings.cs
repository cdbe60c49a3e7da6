namespace JalviRel.DsscDevices
{
    /// <summary>
    /// Marks the settings object of an LED driver.
    /// </summary>
    public interface ILedDriverSettings
    {
    }
}
