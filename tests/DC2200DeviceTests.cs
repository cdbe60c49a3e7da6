/*
 * Exercises DC2200Device against two attached drivers reached at the First and Second resource
 * names. xUnit builds a new instance for each test, so every test gets a fresh device and a new
 * m_Check session on Second, and Dispose disconnects the device and closes that session
 * afterwards. State goes one way and is read back the other: m_Check sets values that the device
 * must read on Connect, and reads back what the device's settings and set points have written to
 * the driver.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using JalviRel.DeviceInterface.EldeRo;
using JalviRel.DsscDevices;
using Thorlabs.TLDC2200_32.Interop;
using Xunit;

namespace DC2200Tests
{
    /// <summary>
    /// DC2200Device's jobs, run against the two stand-in drivers that StandIn.runsettings attaches.
    /// Each test starts from a reset of the second driver, and checks its state through a second
    /// session, m_Check.
    /// </summary>
    public class DC2200DeviceTests : IDisposable
    {
        /// <summary>
        /// Search must report both of these names, and the tests connect only to Second.
        /// </summary>
        public const string First = "USB0::0x1313::0x80C8::M00000001::INSTR";
        public const string Second = "USB0::0x1313::0x80C8::M00000002::INSTR";

        DC2200Device m_Device = new DC2200Device();
        /// <summary>
        /// A separate session on the same driver the device connects to, so the tests see the
        /// driver's state without going through the device.
        /// </summary>
        TLDC2200 m_Check = new TLDC2200(Second, true, true);

        DC2200Settings Settings
        {
            get { return (DC2200Settings)m_Device.Settings; }
        }

        void Connect()
        {
            m_Device.SetAddress(Second);
            m_Device.Connect();
        }

        /// <summary>
        /// The device is disconnected before m_Check is closed, so its LED is switched off even
        /// when a test fails partway.
        /// </summary>
        public void Dispose()
        {
            m_Device.Disconnect();
            m_Check.Dispose();
        }

        [Fact]
        public void Search_ListsTheAttachedDrivers()
        {
            IDictionary<string, string> found = m_Device.Search();

            Assert.Equal(new Dictionary<string, string>
            {
                { First, "DC2200 (M00000001)" },
                { Second, "DC2200 (M00000002)" }
            }, found);
        }

        [Fact]
        public void Connect_ToTheSecondDriver_ReadsItsStateIntoTheSettings()
        {
            // State is written before Connect so the assertions below show that Connect reads it
            // back into the settings and the set point.
            m_Check.setLimitCurrent(5.0f);
            m_Check.setConstCurrent(0.5f);
            m_Check.setLedOnOff(true);

            Connect();

            Assert.True(m_Device.IsConnected);
            Assert.Equal("DC2200", Settings.Model);
            Assert.Equal("M00000002", Settings.SerialNumber);
            Assert.Equal("Stand-in LED head", Settings.LedModel);
            Assert.Equal("H0000001", Settings.LedSerialNumber);
            Assert.Equal("470.0", Settings.LedWavelength);
            Assert.Equal(EOutputTerminal.LED_1, Settings.OutputTerminal);
            Assert.Equal(5.0, Settings.UserCurrentLimit);
            Assert.Equal(10.0, Settings.MaxCurrent);
            Assert.Equal(2.0, Settings.ExternalAmpsPerVolt);
            Assert.Equal(ELedMode.ConstantCurrent, Settings.LedMode);
            // The set point comes from the constant current read at connect, not from a default.
            Assert.Equal(0.5, m_Device.Parameters[0].SetPoint);
        }

        [Fact]
        public void Connect_ToADriverThatIsNotAttached_ThrowsUserMessage()
        {
            m_Device.SetAddress("USB0::0x1313::0x80C8::M00000009::INSTR");

            Assert.Throws<DeviceUserMsgException>(() => m_Device.Connect());

            Assert.False(m_Device.IsConnected);
        }

        [Fact]
        public void LedCurrent_ReachesTheDeviceInConstantCurrent_AndWaitsForItWhenOff()
        {
            Connect();
            Parameter ledCurrent = m_Device.Parameters[0];

            // LedMode starts Off, so a new set point is only held and the driver's current stays
            // 0.
            ledCurrent.SetPoint = 0.3;
            m_Check.getConstCurrent(out float current);
            Assert.Equal(0.0f, current);

            // Switching to ConstantCurrent sends the set point that was held back.
            Settings.LedMode = ELedMode.ConstantCurrent;
            m_Check.getConstCurrent(out current);
            Assert.Equal(0.3f, current);

            ledCurrent.SetPoint = 0.6;
            m_Check.getConstCurrent(out current);
            Assert.Equal(0.6f, current);
        }

        [Fact]
        public void SetPointReached_IsRaisedWhenTheSetPointIsApplied()
        {
            Connect();
            Settings.LedMode = ELedMode.ConstantCurrent;
            int reached = 0;
            m_Device.SetPointReached += (sender, e) => reached++;

            m_Device.Parameters[0].SetPoint = 0.5;

            Assert.Equal(1, reached);
            Assert.Equal(0.5, m_Device.Parameters[0].ActualPoint);
        }

        [Fact]
        public void LedMode_SwitchesTheLedAndItsOperationMode()
        {
            Connect();
            m_Device.Parameters[0].SetPoint = 0.4;

            Settings.LedMode = ELedMode.ConstantCurrent;
            m_Check.getLedOnOff(out bool on);
            m_Check.getOperationMode(out int mode);
            m_Check.getConstCurrent(out float current);
            Assert.True(on);
            // These are the operation mode values the driver is expected to report for
            // ConstantCurrent and, below, Modulated.
            Assert.Equal(0, mode);
            Assert.Equal(0.4f, current);

            Settings.LedMode = ELedMode.Modulated;
            m_Check.getLedOnOff(out on);
            m_Check.getOperationMode(out mode);
            Assert.True(on);
            Assert.Equal(2, mode);

            Settings.LedMode = ELedMode.Off;
            m_Check.getLedOnOff(out on);
            Assert.False(on);
        }

        [Fact]
        public void UserCurrentLimit_ReachesTheDevice_AndOneBeyondTheRangeReloadsTheSettings()
        {
            Connect();

            Settings.UserCurrentLimit = 2.5;
            m_Check.getLimitCurrent(out float limit);
            Assert.Equal(2.5f, limit);

            // 12.0 is above the 10.0 MaxCurrent seen on LED_1 at connect, so the device refuses it
            // with a user message and the setting keeps the 2.5 reloaded from the driver.
            Assert.Throws<DeviceUserMsgException>(() => Settings.UserCurrentLimit = 12.0);
            Assert.Equal(2.5, Settings.UserCurrentLimit);
        }

        [Fact]
        public void OutputTerminal_ChangesTheDevicesTerminal_AndReloadsItsLimits()
        {
            Connect();

            // A terminal change reloads MaxCurrent and ExternalAmpsPerVolt for the new terminal,
            // as the next asserts check.
            Settings.OutputTerminal = EOutputTerminal.LED_2;
            m_Check.get_output_terminal(out ushort terminal);
            Assert.Equal(2, terminal);
            Assert.Equal(2.0, Settings.MaxCurrent);
            Assert.Equal(0.4, Settings.ExternalAmpsPerVolt);

            Settings.OutputTerminal = EOutputTerminal.LED_1;
            Assert.Equal(10.0, Settings.MaxCurrent);
            Assert.Equal(0.8, Settings.ExternalAmpsPerVolt);
        }

        [Fact]
        public void NewValues_IsRaisedAfterConnectAndAfterATerminalChange()
        {
            int newValues = 0;
            m_Device.NewValues += (sender, e) => newValues++;

            Connect();
            // Connect raises NewValues once, and the terminal change raises it a second time.
            Assert.Equal(1, newValues);

            Settings.OutputTerminal = EOutputTerminal.LED_2;
            Assert.Equal(2, newValues);
        }

        [Fact]
        public void Disconnect_SwitchesTheLedOffAndClosesTheSession_AndASecondOneIsHarmless()
        {
            Connect();
            Settings.LedMode = ELedMode.ConstantCurrent;
            // The private session field is read through reflection so that it can still be called
            // after Disconnect.
            TLDC2200 session = (TLDC2200)typeof(DC2200Device).GetField("m_TLDC2200", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Device);

            m_Device.Disconnect();
            // A second Disconnect must not throw.
            m_Device.Disconnect();

            Assert.False(m_Device.IsConnected);
            m_Check.getLedOnOff(out bool on);
            Assert.False(on);
            // The device's session is closed, so its calls no longer reach the driver
            Assert.Throws<ExternalException>(() => session.getLedOnOff(out on));
        }
    }
}
