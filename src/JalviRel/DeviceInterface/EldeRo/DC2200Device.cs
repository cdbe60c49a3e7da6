/*
 * Drives one LED through a TLDC2200 driver object, exposing a single LedCurrent parameter and a
 * settings object whose edits are pushed to the hardware while connected. Connect opens the
 * resource named in the settings and calls Initialise, which reads terminal, limits, current, head
 * details and on/off state back into the settings and the parameter while flags mute both change
 * handlers. After that, set-point changes pass through Param_ValidatingSetPoint and
 * Param_SetPointChanged, and edits to LedMode, UserCurrentLimit or OutputTerminal pass through
 * Settings_SettingChanged. Every driver call is made under m_CommsLock, and when a write fails the
 * handlers re-read the device with Initialise(true) before throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thorlabs.TLDC2200_32.Interop;
using JalviRel.DsscDevices;

namespace JalviRel.DeviceInterface.EldeRo
{
    /// <summary>
    /// Settings and the single parameter exist from construction, so both can be edited before any
    /// device is connected; edits made then are only stored.
    /// </summary>
    public class DC2200Device : ILedDriver, IDeviceController, IDeviceSearch
    {
        #region ILedDriver Members

        /// <summary>
        /// Same object as Settings, typed for the ILedDriver interface.
        /// </summary>
        ILedDriverSettings ILedDriver.Settings
        {
            get { return m_Settings; }
        }

        #endregion

        public DC2200Device()
        {
            m_TLDC2200 = null;

            // Ensure that there is a valid Device.Settings object

            DC2200Settings settings = new DC2200Settings();
            // Assigned through the Settings property rather than the field so that
            // Settings_SettingChanged gets subscribed.
            this.Settings = settings;
            
            // Create a single parameter - ensure SetPoint is within limits - this will be changed at connect when we know limits

            m_Parameters = new ParameterCollection.EditableParameterCollection();

            Parameter parameter = new Parameter("LedCurrent", "A", 0.0, 10.0, null);
            // SetPoint is written before the handlers are attached, so no validation or device
            // write runs, and marking it reached leaves no outstanding request.
            parameter.SetPoint = 0.0;
            parameter.SetPointHasNowBeenReached();
            m_Parameters.Add(parameter);

            // Handlers are attached last; from here on every SetPoint assignment passes the range
            // check and, while connected, goes to the device.
            parameter.ValidatingSetPoint += new EventHandler<Parameter.ValidatingSetPointEventArgs>(Param_ValidatingSetPoint);
            parameter.SetPointChanged += new EventHandler(Param_SetPointChanged);
        }

        #region IDeviceController Members

        public string Name 
        {
            get { return "ThorLabs DC2200"; }
        }

        public string Description
        {
            get { return "Control the Intensity of a single LED using a ThorLabs DC2200 controller"; }
        }


        // Ensures the stored version of our Settings object

        public object Settings
        {
            get { return m_Settings; }
            // Moves the SettingChanged subscription from the old object to the new one, so a
            // replaced settings object no longer drives the device; a null value leaves m_Settings
            // null.
            private set
            {
                if (m_Settings != null)
                {
                    m_Settings.SettingChanged -= new System.ComponentModel.PropertyChangedEventHandler(Settings_SettingChanged);
                 }

                if (value != null)
                {
                    ((Settings)value).SettingChanged += new System.ComponentModel.PropertyChangedEventHandler(Settings_SettingChanged);
                }

                m_Settings = (DC2200Settings)value;
           }
        }

        public string SerialisedSettings
        {
            get
            {
                if (m_Settings == null)
                {
                    return "";
                }
                return JalviRel.DeviceInterface.Settings.Serialize(m_Settings);
            }
            // Both branches go through the Settings setter, so the handler subscription follows
            // the new object; a null or empty string clears the settings to null.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Settings = null;
                }
                else
                {
                    Settings = JalviRel.DeviceInterface.Settings.Deserialize(typeof(DC2200Settings), value);
                }
            }
        }


        // Returns a read only version of the Parameter Collection
        
        public ParameterCollection Parameters
        {
            // Callers get a read-only view; the editable collection stays private, so only this
            // class adds parameters.
            get
            {
                if (m_Parameters == null)
                {
                    return null;
                }
                return m_Parameters.ReadOnlyCollection;
            }
        }


        // Connects to a Device, return true or false to indicate success

        private bool OpenDevice(string sResName)
        {
            // Any exception from constructing the driver object becomes false, so Connect reports
            // one uniform message.
            try
            {
                lock (m_CommsLock)
                {
                    m_TLDC2200 = new TLDC2200(sResName, true, false);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// m_bIsConnected is set only after Initialise succeeds, so the finally block tears down a
        /// half-opened driver whenever opening or the first read fails; exceptions other than
        /// DeviceUserMsgException are wrapped so callers see one exception type.
        /// </summary>
        public void Connect()
        {
            try
            {
                if (OpenDevice(m_Settings.ResName))
                {
                    // Initialise(false) rethrows its errors, so a device that opens but cannot be
                    // read counts as a failed connection.
                    Initialise(false);
                    m_bIsConnected = true;
                }
                else
                {
                    throw new DeviceUserMsgException("Failed to connect to LED Driver.");
                }
            }
            catch (DeviceUserMsgException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DeviceUserMsgException("Failed to connect to LED driver.", ex);
            }
            finally
            {
                if (!m_bIsConnected)
                {
                    // IsConnected is still false here, so Disconnect only disposes the driver
                    // object and does not try to switch the LED off.
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// A second call does nothing beyond clearing the flag, because m_TLDC2200 is already null.
        /// </summary>
        public void Disconnect()
        {
            lock (m_CommsLock)
            {
                if (m_TLDC2200 != null)
                {
                    try
                    {
                        // The LED is switched off only for a completed connection; a failure is
                        // swallowed so the driver object is still disposed.
                        if (IsConnected)
                        {
                            // Turn off LED
                            m_TLDC2200.setLedOnOff(false);
                        }
                    }
                    catch (Exception)
                    {
                        // Dont let this throw a wobbly when all it means is we cannot turn the LED off (because of comms issue)
                    }
                    m_TLDC2200.Dispose();
                    m_TLDC2200 = null;
                }
            }
            m_bIsConnected = false;
        }

        // Indicates if Connect has been called

        public bool IsConnected
        {
            get { return m_bIsConnected;  }
        }

        // Fires NewValues whenever we have a set of new values

        public event EventHandler NewValues;

        /// <summary>
        /// Raised after each successful Initialise, once the settings and the parameter hold the
        /// values read from the device.
        /// </summary>
        protected void OnNewValues(EventArgs e)
        {
            if (NewValues != null)
            {
                NewValues(this, e);
            }
        }
 
        // Fires SetPointReached when the a parameters SetPoint matches its ActualPoint

        public event EventHandler SetPointReached;

        /// <summary>
        /// Raised each time Param_SetPointChanged marks a set point reached, including when nothing
        /// was sent to the device.
        /// </summary>
        protected void OnSetPointReached(EventArgs e)
        {
            if (SetPointReached != null)
            {
                SetPointReached(this, e);
            }
        }

        // Method used to detect available devices.
        // All devices in the list are then added to the "Available Devices" list in which the user can search for devices.
        public IDictionary<string, string> Search()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // dc2200 is non-null only when a temporary driver object had to be created, and only
            // that one is disposed in finally; a connected m_TLDC2200 is borrowed and left open.
            TLDC2200 dc2200 = null;
            try
            {
                lock (m_CommsLock)
                {
                    TLDC2200 device = m_TLDC2200;
                    if (device == null)
                    {
                        dc2200 = new TLDC2200(IntPtr.Zero);
                        device = dc2200;
                    }
                    int status;
                    status = device.get_device_count(out uint deviceCount);

                    // A status of 0 counts as success; any other status or a zero count returns an
                    // empty dictionary.
                    if (status == 0 && deviceCount > 0)
                    {
                        for (uint i = 0; i < deviceCount; i++)
                        {
                            StringBuilder Name = new StringBuilder(256);
                            StringBuilder SerialNumber = new StringBuilder(256);
                            StringBuilder ResName = new StringBuilder(256);
                            status = device.get_device_info(i, null, Name, SerialNumber, out bool access, ResName);
                            // Entries whose info call returns a non-zero status are skipped.
                            if (status == 0)
                            {
                                // Keyed by resource name, which SetAddress later stores as
                                // ResName; the value reads as Name (Serial), so name X with serial
                                // 123 gives X (123). A repeated resource name makes Add throw, the
                                // outer catch absorbs it, and only the entries added before it are
                                // returned.
                                dict.Add(ResName.ToString(), Name.Append(" (").Append(SerialNumber).Append(")").ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Dont let this throw, device not connected - thats it!
                Console.WriteLine("DC2200Device Search: {0}", ex.Message);
            }
            finally
            {
                if (dc2200 != null)
                {
                    try
                    {
                        dc2200.Dispose();
                    }
                    catch (Exception)
                    {
                        // Dont let this throw, device not connected - thats it!
                    }
                }
            }

            // Return a string array of devices found from the search query

            return dict;
        }

        /// <summary>
        /// Only stores the resource name for the next Connect; the SettingChanged this raises sends
        /// nothing, since ResName is not one of the handled properties.
        /// </summary>
        public void SetAddress(string Address)
        {
            m_Settings.ResName = Address;
        }

        ParameterCollection.EditableParameterCollection m_Parameters;

        #endregion

        #region Ilumination Control

        // Set and get the LED Current using setConstCurrent

        // FEATURE - Hard Coded Counts Per Amp!
        private const int COUNTS_PER_AMP = 1;

        /// <summary>
        /// With COUNTS_PER_AMP at 1 this only rounds to five decimals and narrows to float, e.g.
        /// 0.1234567 A becomes 0.12346f.
        /// </summary>
        public static float ToCounts(double value)
        {
            return (float)Math.Round(value * COUNTS_PER_AMP, 5);
        }
        /// <summary>
        /// Widens back to double and rounds to five decimals, hiding float noise: 0.1f reads as
        /// 0.100000001490116 as a double and comes back as 0.1.
        /// </summary>
        public static double FromCounts(float value)
        {
            return Math.Round(value / COUNTS_PER_AMP, 5);
        }
        #endregion

        #region Private Members

        // Handlers for the parameters ValidatingSetPoint and SetPointChanged events so we can control them.

        void Param_ValidatingSetPoint(object sender, Parameter.ValidatingSetPointEventArgs e)
        {
            // Internal writes from Initialise skip the check, so a device current above
            // UserCurrentLimit can still be shown; otherwise values below 0 or above the limit are
            // cancelled, e.g. with a limit of 1.0, 1.5 is rejected and 1.0 accepted.
            if (!m_bIgnoreSetPointChange)
            {
                e.Cancel = ((e.Value < 0.0) || (e.Value > m_Settings.UserCurrentLimit));
            }
        }

        /// <summary>
        /// The new set point is sent only in ConstantCurrent mode; in Off or Modulated it is kept
        /// in the parameter and sent later when LedMode switches to ConstantCurrent.
        /// </summary>
        void Param_SetPointChanged(object sender, EventArgs e)
        {
            // Get the parameter
            Parameter sndr = (Parameter)sender;
            // Ignore this if there is no connection or it is because of my internal change, 
            // simply remove any outstanding request for SetPointReached
            if (!m_bIsConnected || m_bIgnoreSetPointChange)
            {
                // Marking it reached here leaves no request pending while disconnected or during
                // Initialise's own write.
                sndr.SetPointHasNowBeenReached();
                OnSetPointReached(EventArgs.Empty);
                return;
            }

            // Handle changes to the led intensity
            try
            {
                lock (m_CommsLock)
                {
                    if (m_Settings.LedMode == ELedMode.ConstantCurrent)
                    {
                        m_TLDC2200.setConstCurrent(ToCounts(sndr.SetPoint));
                    }
                }

                // The set point is treated as reached as soon as it has been sent
                sndr.SetPointHasNowBeenReached();
                OnSetPointReached(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("DC2200Device SetPointChanged: {0}", ex.Message);
                // Re-reads the device with errors ignored so the parameter and settings match the
                // hardware again before the failure is reported; the SetPoint it writes back
                // bypasses validation.
                Initialise(true);
                throw new DeviceUserMsgException("Failed to set constant current level", ex);
            }
        }

        /// <summary>
        /// Set only through the Settings property, which keeps the SettingChanged subscription on
        /// whichever object is held here.
        /// </summary>
        DC2200Settings m_Settings;
        /// <summary>
        /// Acts on three properties only, LedMode, UserCurrentLimit and OutputTerminal; changes to
        /// any other setting send nothing.
        /// </summary>
        void Settings_SettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // m_bIgnoreSettingChange stops Initialise's own writes into m_Settings from being sent
            // back to the device.
            if (!m_bIsConnected || m_bIgnoreSettingChange)
            {
                return;
            }

            // Handle changes to the LED mode
            try
            {
                lock (m_CommsLock)
                {
                    if (e.PropertyName == "LedMode")
                    {
                        // The on/off state and drive mode are read first so a mode already in
                        // effect is left alone and the LED is not cycled.
                        m_TLDC2200.getLedOnOff(out bool isLedOn);
                        m_TLDC2200.getOperationMode(out int nDriveMode);
                        EDriveMode eDriveMode = (EDriveMode)nDriveMode;

                        switch (m_Settings.LedMode)
                        {
                            case ELedMode.Off:
                            {
                                m_TLDC2200.setLedOnOff(false);
                            }
                            break;
                            case ELedMode.ConstantCurrent:
                            {
                                // break leaves the switch, so an LED already on in
                                // constant-current mode keeps running without a new current being
                                // sent.
                                if (isLedOn && (eDriveMode == EDriveMode.ConstantCurrent))
                                {
                                    break;
                                }
                                // The output is switched off before the mode changes and comes
                                // back on only after the mode and the parameter's SetPoint have
                                // been sent.
                                m_TLDC2200.setLedOnOff(false);
                                m_TLDC2200.setOperationMode((int)EDriveMode.ConstantCurrent);
                                // Retrieve the current value (this should be zero, but just in case, retrieve it!)
                                Parameter param = m_Parameters[0];
                                // Set the Current level
                                m_TLDC2200.setConstCurrent(ToCounts(param.SetPoint));
                                // Turn on LED
                                m_TLDC2200.setLedOnOff(true);
                            }
                            break;
                            case ELedMode.Modulated:
                            {
                                if (isLedOn && (eDriveMode == EDriveMode.ExternalModulation))
                                {
                                    break;
                                }
                                m_TLDC2200.setLedOnOff(false);
                                // No current level is sent in this mode.
                                m_TLDC2200.setOperationMode((int)EDriveMode.ExternalModulation);
                                // Turn on LED
                                m_TLDC2200.setLedOnOff(true);
                            }
                            break;
                        }
                    }
                    if (e.PropertyName == "UserCurrentLimit")
                    {
                        // The device limit follows the user limit; the same value also bounds new
                        // set points in Param_ValidatingSetPoint.
                        m_TLDC2200.setLimitCurrent(ToCounts(m_Settings.UserCurrentLimit));
                    }

                    if (e.PropertyName == "OutputTerminal")
                    {
                        m_TLDC2200.set_output_terminal((ushort)m_Settings.OutputTerminal);
                        // A new terminal changes limits, head details and amps per volt, so
                        // everything is read back; calling Initialise while holding m_CommsLock
                        // works because a C# lock is re-entrant for the same thread.
                        Initialise(false);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("DC2100Device SettingChanged: {0}", ex.Message);
                // A failed step leaves the device state unknown, so it is re-read with errors
                // ignored, which also replaces the just-changed setting with the device's value.
                Initialise(true);
                throw new DeviceUserMsgException("Failed to set LED driver output mode.", ex);
            }
        }

        /// <summary>
        /// ignoreErrors is true on recovery paths, where only the log line remains, and false from
        /// Connect and after a terminal change, so failures there propagate.
        /// </summary>
        void Initialise(bool ignoreErrors)
        {
            try
            {
                lock (m_CommsLock)
                {
                    m_bIgnoreSettingChange = true;

                    // Find what the maximum current is for the device.

                    StringBuilder strName = new StringBuilder(256);
                    StringBuilder strSerialNo = new StringBuilder(256);
                    StringBuilder strResName = new StringBuilder(256);

                    // Walks the device list as Search does, so Model and SerialNumber describe
                    // the connected resource.
                    m_TLDC2200.get_device_count(out uint deviceCount);
                    // If no entry matches ResName, the loop runs to the end and Model and
                    // SerialNumber get whatever the last get_device_info call left in the buffers.
                    for (uint i = 0; i < deviceCount; i++)
                    {
                        m_TLDC2200.get_device_info(i, null, strName, strSerialNo, out bool bAvailable, strResName);
                        if (strResName.ToString() == m_Settings.ResName)
                        {
                            break;
                        }
                    }
                    m_TLDC2200.get_output_terminal(out ushort value);
                    m_Settings.OutputTerminal = (EOutputTerminal)value;
                    m_Settings.Model = strName.ToString();
                    m_Settings.SerialNumber = strSerialNo.ToString();

                    StringBuilder headName = new StringBuilder(256);
                    StringBuilder headSerialNo = new StringBuilder(256);
                    m_TLDC2200.get_head_info(headSerialNo, headName, out int headType);
                    m_TLDC2200.getWavelength(out float nWavelength);

                    m_Settings.LedModel = headName.ToString();
                    m_Settings.LedSerialNumber = headSerialNo.ToString();
                    // Invariant culture keeps a decimal point whatever the locale, e.g. 530.12f
                    // becomes 530.1.
                    m_Settings.LedWavelength = nWavelength.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

                    m_TLDC2200.getLimitCurrent(out float nLimitCurrent);
                    m_TLDC2200.getConstCurrent(out float nConstCurrent);

                    m_TLDC2200.get_limit_voltage(out double nLimitVoltage);
                    // The range depends on the terminal just read and the voltage limit; only its
                    // maximum is kept, as MaxCurrent.
                    m_TLDC2200.get_limit_current_range(value, nLimitVoltage, out double nMinCurrent, out double nMaxCurrent);

                    m_Settings.UserCurrentLimit = FromCounts(nLimitCurrent);
                    m_Settings.MaxCurrent = nMaxCurrent;

                    Parameter param = m_Parameters[0];
                    
                    try
                    {
                        // With this flag set, validation is skipped and Param_SetPointChanged only
                        // marks the point reached, so the device's own current is adopted without
                        // being written back.
                        m_bIgnoreSetPointChange = true;
                        param.SetPoint = FromCounts(nConstCurrent);
                    }
                    finally
                    {
                        m_bIgnoreSetPointChange = false;
                    }

                    // Computed after UserCurrentLimit is refreshed, because the LED_1 factor
                    // depends on it.
                    m_Settings.ExternalAmpsPerVolt = GetAmpsPerVolt(m_Settings.OutputTerminal, m_Settings.UserCurrentLimit);

                    m_TLDC2200.getLedOnOff(out bool isLedOn);
                    // LedMode is derived last: LED off gives Off, constant current gives
                    // ConstantCurrent, and every other drive mode, external modulation included,
                    // gives Modulated.
                    if (!isLedOn)
                    {
                        m_Settings.LedMode = ELedMode.Off;
                    }
                    else
                    {
                        m_TLDC2200.getOperationMode(out int nMode);
                        switch ((EDriveMode)nMode)
                        {
                            case EDriveMode.ConstantCurrent:
                                m_Settings.LedMode = ELedMode.ConstantCurrent;
                                break;
                            case EDriveMode.ExternalModulation:
                                m_Settings.LedMode = ELedMode.Modulated;
                                break;
                            default:
                                m_Settings.LedMode = ELedMode.Modulated;
                                break;
                        }
                    }
                }
                // Reached only when every read succeeded; after a swallowed error no NewValues
                // event fires.
                OnNewValues(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("DC2200Device Initialise: {0}", ex.Message);
                if (!ignoreErrors)
                {
                    throw;
                }
            }
            finally
            {
                // Cleared in finally so that a failure part way through does not leave all later
                // setting changes ignored.
                m_bIgnoreSettingChange = false;
            }
        }

        /// <summary>
        /// LED_1 gives 2.0 above a 4 A limit and 0.8 at or below it, so 5 A gives 2.0 and exactly 4
        /// A gives 0.8; LED_2 gives 0.4; any other terminal value gives -1.0.
        /// </summary>
        private double GetAmpsPerVolt(EOutputTerminal OutputTerminal, double CurrentLimit)
        {
            double ampsPerVolt = -1.0;
            switch (OutputTerminal)
            {
                case EOutputTerminal.LED_1:
                    if (CurrentLimit > 4.0)
                    {
                        ampsPerVolt = 2.0;
                    }
                    else
                    {
                        ampsPerVolt = 0.8;
                    }
                    break;

                case EOutputTerminal.LED_2:
                    ampsPerVolt = 0.4;
                    break;
            }
            return ampsPerVolt;
        }

        //  Relevant Members
        object m_CommsLock = new object();
        /// <summary>
        /// Null while disconnected; created by OpenDevice and disposed by Disconnect, both under
        /// m_CommsLock, which serialises every call on it.
        /// </summary>
        TLDC2200 m_TLDC2200;

        /// <summary>
        /// These numbers pass to setOperationMode and come back from getOperationMode as int; this
        /// class only ever sets ConstantCurrent and ExternalModulation.
        /// </summary>
        internal enum EDriveMode
        {
            ConstantCurrent = 0, // In order for external trigger to work this mode must be selected
            PulseWidthModulation = 1,
            ExternalModulation = 2,
            ConstantBrightness = 3,
            Pulse = 4,
            InternalModulation = 5,
            TTL = 6
        }

        /// <summary>
        /// Set only by Connect once Initialise succeeds and cleared by Disconnect; while false,
        /// parameter and setting changes are stored but not sent.
        /// </summary>
        bool m_bIsConnected;
        /// <summary>
        /// True only while Initialise writes the parameter's SetPoint.
        /// </summary>
        bool m_bIgnoreSetPointChange;
        /// <summary>
        /// True for the whole of Initialise, so its writes into m_Settings are not echoed to the
        /// device.
        /// </summary>
        bool m_bIgnoreSettingChange;
        #endregion

    }
}
