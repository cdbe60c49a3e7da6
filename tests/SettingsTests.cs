/*
 * Checks DC2200Device's settings with no connection. Saved text restores the settings and empty
 * text clears them, a ValidatingSetting handler can refuse a value, and the LED current refuses a
 * set point beyond its range. Each test builds its own device, so none shares state with another.
 */
using System;
using JalviRel.DeviceInterface.EldeRo;
using JalviRel.DsscDevices;
using Xunit;

// The device tests share the stand-in's state per device, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DC2200Tests
{
    /// <summary>
    /// What DC2200Device does with its settings before it is connected: no device is needed.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SerialisedSettings_RestoreTheSavedSettings_AndEmptyTextClearsThem()
        {
            DC2200Device saved = new DC2200Device();
            DC2200Settings settings = (DC2200Settings)saved.Settings;
            saved.SetAddress("USB0::0x1313::0x80C8::M00000002::INSTR");
            // All of these are set before any connection, so they only change the settings object.
            settings.LedMode = ELedMode.Modulated;
            settings.UserCurrentLimit = 2.5;
            settings.OutputTerminal = EOutputTerminal.LED_1;

            DC2200Device restored = new DC2200Device();
            // The restored device gets only the text, so every value asserted below travelled
            // through SerialisedSettings.
            restored.SerialisedSettings = saved.SerialisedSettings;

            DC2200Settings result = (DC2200Settings)restored.Settings;
            Assert.Equal("USB0::0x1313::0x80C8::M00000002::INSTR", result.ResName);
            Assert.Equal(ELedMode.Modulated, result.LedMode);
            Assert.Equal(2.5, result.UserCurrentLimit);
            Assert.Equal(EOutputTerminal.LED_1, result.OutputTerminal);

            // Empty text leaves the device with no settings object, which Show in the host program
            // checks for.
            restored.SerialisedSettings = "";
            Assert.Null(restored.Settings);
        }

        [Fact]
        public void CancelledValidation_ThrowsArgumentException_AndKeepsTheValue()
        {
            DC2200Settings settings = (DC2200Settings)new DC2200Device().Settings;
            // The handler cancels only UserCurrentLimit values above 2.0, so other settings pass
            // untouched.
            settings.ValidatingSetting += (sender, e) => e.Cancel = e.PropertyName == "UserCurrentLimit" && (double)e.Value > 2.0;

            // 2.0 is not above 2.0, so this value is accepted.
            settings.UserCurrentLimit = 2.0;
            Assert.Throws<ArgumentException>(() => settings.UserCurrentLimit = 3.0);

            Assert.Equal(2.0, settings.UserCurrentLimit);
        }

        [Fact]
        public void LedCurrentAboveUserCurrentLimit_IsRefused_AndTheSetPointStays()
        {
            DC2200Device device = new DC2200Device();
            Parameter ledCurrent = device.Parameters[0];

            ledCurrent.SetPoint = 0.5;
            // ThrowsAny accepts ArgumentOutOfRangeException, which Parameter.SetPoint throws when
            // the value is out of range.
            Assert.ThrowsAny<ArgumentException>(() => ledCurrent.SetPoint = 1.5);

            Assert.Equal(0.5, ledCurrent.SetPoint);
        }
    }
}
