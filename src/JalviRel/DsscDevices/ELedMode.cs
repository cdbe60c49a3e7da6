namespace JalviRel.DsscDevices
{
    /// <summary>
    /// The modes an LED driver can run its LED in. Off is the default.
    /// </summary>
    public enum ELedMode
    {
        Off,
        ConstantCurrent,
        Modulated
    }
}
