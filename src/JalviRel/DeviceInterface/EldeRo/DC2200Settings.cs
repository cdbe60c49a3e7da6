/*
 * Holds the LED driver configuration and device details for a property grid, raising a validating
 * event before each property changes and SettingChanged after. ResName, OutputTerminal, LedMode
 * and UserCurrentLimit carry no XmlIgnore and form the persisted configuration; the other
 * properties are marked XmlIgnore and have internal setters, and DC2200Device fills most of them
 * from the hardware when it connects. DC2200Device listens to SettingChanged and turns changes of
 * OutputTerminal, LedMode and UserCurrentLimit into device commands.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using JalviRel.DeviceInterface;
using JalviRel.DsscDevices;

namespace JalviRel.DeviceInterface.EldeRo
{
    /// <summary>
    /// Values are cast straight to ushort for set_output_terminal and cast back when read, so they
    /// must follow the driver's numbering, the same 1 and 2 as TLDC2200_Output_Terminals.
    /// </summary>
    public enum EOutputTerminal
    {
        LED_1 = 1,
        LED_2 = 2
    }
    /// <summary>
    /// Every setter follows one pattern: BeforePropertySet can veto the value before the field
    /// changes, then AfterPropertySet reports the change.
    /// </summary>
    public class DC2200Settings : Settings, ILedDriverSettings
    {
        string m_sResName = String.Empty;

        /// <summary>
        /// The key returned by DC2200Device.Search and used to open the device at Connect; changing
        /// it while connected does not reconnect.
        /// </summary>
        [Description("The Resource Name of the USB to which the device is connected to.")]
        [DefaultValue("")]
        [Category("Communications")]
        [Browsable(true)]
        [DisplayName("1. Resource Name")]
        public string ResName
        {
            get
            {
                return m_sResName;
            }
            set
            {
                string sPropertyName = "ResName";

                BeforePropertySet(value, sPropertyName);

                m_sResName = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// The LED_2 default matches the 0.4 default of ExternalAmpsPerVolt, the factor
        /// GetAmpsPerVolt gives for LED_2.
        /// </summary>
        private EOutputTerminal m_EOutputTerminal = EOutputTerminal.LED_2;

        [Browsable(true)]
        [DefaultValue(EOutputTerminal.LED_2)]
        [DisplayName("1. Active Output Terminal")]
        [Description("The Terminal for which the LED is connected. LED 1 (10A) or LED 2 (2A)")]
        [Category("LED Control")]

        /*
         * User Guide 1.1 - PDF Pg 29 - User Mode vs Device Mode
         * User Mode = LED 1 (pin 1)
         * Device Mode = LED 2 (pin 2)
         * 
         * User Guide 1.1 - PDF PG 37 - LED1 and LED2 Mapping
         * LED 1 - Output Terminal 1 - LED1HP
         * LED 2 - Output Terminal 2 - LED2HP
         * 
         * Note: there is no attempt in this device interface to abstract away the details of LED1/LED1HP or whatever.
         * Whenever you see the term "LED 1" or "LED 2", the user MUST assume they have told it to use LED1 and LED2 respectively
         * and make no assumptions as to whether LED1 == LED1HP and LED2 == LED2HP or vice versa as this will depend on their setup.
         * By the same token the device interface must assume that the user mode LED 1 and device mode LED 1 are the same thing.
         */

        public EOutputTerminal OutputTerminal
        {
            get
            {
                return m_EOutputTerminal;
            }
            set
            {
                string sPropertyName = "OutputTerminal";

                BeforePropertySet(value, sPropertyName);

                m_EOutputTerminal = value;

                AfterPropertySet(sPropertyName);
            }
        }
        ELedMode m_ELedMode = ELedMode.Off;

        /// <summary>
        /// Besides being a user choice, this is overwritten on connect with the state read from the
        /// device, so an LED found switched off shows Off.
        /// </summary>
        [Browsable(true)]
        [DisplayName("2. LED Mode")]
        [Description("The Mode of opperation for the LED")]
        [Category("LED Control")]
        [DefaultValue(ELedMode.Off)]
        public ELedMode LedMode
        {
            get
            {
                return m_ELedMode;
            }
            set
            {
                string sPropertyName = "LedMode";

                BeforePropertySet(value, sPropertyName);

                m_ELedMode = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// Bounds new LedCurrent set points in DC2200Device and is sent to the device as its
        /// current limit; on connect it is replaced by the device's own limit.
        /// </summary>
        double m_nUserCurrentLimit = 1.0;

        [Category("LED Control")]
        [DisplayName("3. User LED Current Limit")]
        [Description("The Maximum Current to be applied to the LED (A)")]
        [Browsable(true)]
        [DefaultValue(1.0)]
        public double UserCurrentLimit
        {
            get
            {
                return m_nUserCurrentLimit;
            }
            set
            {
                string sPropertyName = "UserCurrentLimit";

                BeforePropertySet(value, sPropertyName);

                m_nUserCurrentLimit = value;

                AfterPropertySet(sPropertyName);
            }
        }


        // Amps per Volt
        // FIELD - Hard Coded Amps Per Volt
        //http://www.thorlabs.com/NewGroupPage9.cfm?ObjectGroup_ID=4068&pn=DC2100
        double m_nExternalAmpsPerVolt = 0.4;

        /// <summary>
        /// Derived by DC2200Device from OutputTerminal and UserCurrentLimit; it is not persisted
        /// and is recomputed at every Initialise.
        /// </summary>
        [Browsable(true)]
        [XmlIgnore]
        [DefaultValue(0.4)]
        [DisplayName("4. External Amps per Volt")]
        [Description("The LED current (A) generated when the External signal is 1 V.")]
        [Category("LED Control")]
        public double ExternalAmpsPerVolt
        {
            get
            {
                return m_nExternalAmpsPerVolt;
            }
            internal set
            {
                string sPropertyName = "ExternalAmpsPerVolt";

                BeforePropertySet(value, sPropertyName);

                m_nExternalAmpsPerVolt = value;

                AfterPropertySet(sPropertyName);
            }
        }




        /// <summary>
        /// Model, SerialNumber and the LED Info values are filled by DC2200Device at connect from
        /// the device list and head info; internal setters mean only code in this assembly writes
        /// them.
        /// </summary>
        string m_sModel = "";

        [XmlIgnore]
        [Category("LED Driver")]
        [DisplayName("1. Model")]
        [Description("The Model of the LED driver")]
        [Browsable(true)]
        public string Model
        {
            get
            {
                return m_sModel;
            }
            internal set
            {
                string sPropertyName = "Model";

                BeforePropertySet(value, sPropertyName);

                m_sModel = value;

                AfterPropertySet(sPropertyName);
            }
        }

        string m_sSerialNumber = "";

        [Browsable(true)]
        [Description("The Serial Number of the LED driver")]
        [XmlIgnore]
        [Category("LED Driver")]
        [DisplayName("2. Serial Number")]
        public string SerialNumber
        {
            get
            {
                return m_sSerialNumber;
            }
            internal set
            {
                string sPropertyName = "SerialNumber";

                BeforePropertySet(value, sPropertyName);

                m_sSerialNumber = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// Starts at DateTime.MaxValue and is hidden from the property grid by Browsable(false).
        /// </summary>
        DateTime m_dtCalibrationDate = DateTime.MaxValue;

        [Category("LED Driver")]
        [Description("The Calibration Date of the LED driver")]
        [XmlIgnore]
        [DisplayName("3. Calibration Date")]
        [Browsable(false)]
        public DateTime CalibrationDate
        {
            get
            {
                return m_dtCalibrationDate;
            }
            internal set
            {
                string sPropertyName = "CalibrationDate";

                BeforePropertySet(value, sPropertyName);

                m_dtCalibrationDate = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// Stored as text, which DC2200Device formats to one decimal place.
        /// </summary>
        string m_sLedWavelength = "";

        [Category("LED Info")]
        [XmlIgnore]
        [DisplayName("1. Wavelength (nm)")]
        [Description("The Wavelength of the LED")]
        [Browsable(true)]
        public string LedWavelength
        {
            get
            {
                return m_sLedWavelength;
            }
            internal set
            {
                string sPropertyName = "LedWavelength";

                BeforePropertySet(value, sPropertyName);

                m_sLedWavelength = value;

                AfterPropertySet(sPropertyName);
            }
        }


        string m_sLedModel = "";

        [XmlIgnore]
        [Browsable(true)]
        [DisplayName("2. Model")]
        [Description("The Model of the LED")]
        [Category("LED Info")]
        public string LedModel
        {
            get
            {
                return m_sLedModel;
            }
            internal set
            {
                string sPropertyName = "LedModel";

                BeforePropertySet(value, sPropertyName);

                m_sLedModel = value;

                AfterPropertySet(sPropertyName);
            }
        }



        string m_sLedSerialNumber = "";

        [Description("The Serial Number of the LED")]
        [Category("LED Info")]
        [Browsable(true)]
        [XmlIgnore]
        [DisplayName("3. Serial Number")]
        public string LedSerialNumber
        {
            get
            {
                return m_sLedSerialNumber;
            }
            internal set
            {
                string sPropertyName = "LedSerialNumber";

                BeforePropertySet(value, sPropertyName);

                m_sLedSerialNumber = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// Filled from the maximum of the driver's limit current range for the active terminal.
        /// </summary>
        double m_nMaxCurrent = 1.0;

        [XmlIgnore]
        [Browsable(true)]
        [DefaultValue(1.0)]
        [Category("LED Info")]
        [DisplayName("4. Max LED Current")]
        [Description("The Maximum Current supported by the LED (A)")]
        public double MaxCurrent
        {
            get
            {
                return m_nMaxCurrent;
            }
            internal set
            {
                string sPropertyName = "MaxCurrent";

                BeforePropertySet(value, sPropertyName);

                m_nMaxCurrent = value;

                AfterPropertySet(sPropertyName);
            }
        }

        /// <summary>
        /// Raises the validating event with the proposed value; if the event args come back
        /// cancelled, an ArgumentException naming the property is thrown and the field keeps its
        /// old value.
        /// </summary>
        private void BeforePropertySet(object value, string sPropertyName)
        {
            ValidatingSettingEventArgs e = new ValidatingSettingEventArgs(sPropertyName, value);

            OnValidatingSetting(e);

            if (e.Cancel)
            {
                throw new ArgumentException("This value is not valid for this setting", sPropertyName);
            }
        }

        /// <summary>
        /// Fires on every assignment, even one repeating the current value, so while connected
        /// DC2200Device re-sends, for example, the user limit each time it is set.
        /// </summary>
        private void AfterPropertySet(string sPropertyName)
        {
            OnSettingChanged(new PropertyChangedEventArgs(sPropertyName));
        }

    }
}
