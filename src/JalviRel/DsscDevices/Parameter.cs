using System;
using System.ComponentModel;

namespace JalviRel.DsscDevices
{
    /// <summary>
    /// One value a device controls. The host asks for a new value through SetPoint, and the device
    /// reports that it has been reached through SetPointHasNowBeenReached.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Raised before a new set point is stored. Setting Cancel refuses the value.
        /// </summary>
        public class ValidatingSetPointEventArgs : CancelEventArgs
        {
            public ValidatingSetPointEventArgs(double value)
            {
                Value = value;
            }

            public double Value { get; private set; }
        }

        public Parameter(string name, string units, double minimum, double maximum, string description)
        {
            Name = name;
            Units = units;
            Minimum = minimum;
            Maximum = maximum;
            Description = description;
        }

        public string Name { get; private set; }

        public string Units { get; private set; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public string Description { get; private set; }

        public event EventHandler<ValidatingSetPointEventArgs> ValidatingSetPoint;

        public event EventHandler SetPointChanged;

        double m_nSetPoint;

        /// <summary>
        /// A value outside Minimum to Maximum, or one a ValidatingSetPoint handler cancels, throws
        /// ArgumentOutOfRangeException and the old value stays.
        /// </summary>
        public double SetPoint
        {
            get
            {
                return m_nSetPoint;
            }
            set
            {
                ValidatingSetPointEventArgs e = new ValidatingSetPointEventArgs(value);
                if (ValidatingSetPoint != null)
                {
                    ValidatingSetPoint(this, e);
                }
                if (e.Cancel || (value < Minimum) || (value > Maximum))
                {
                    throw new ArgumentOutOfRangeException("SetPoint", value, "The set point is not valid for " + Name + ".");
                }

                m_nSetPoint = value;

                if (SetPointChanged != null)
                {
                    SetPointChanged(this, EventArgs.Empty);
                }
            }
        }

        double m_nActualPoint;

        public double ActualPoint
        {
            get { return m_nActualPoint; }
        }

        // The device has reached the set point, so the actual point now matches it

        public void SetPointHasNowBeenReached()
        {
            m_nActualPoint = m_nSetPoint;
        }
    }
}
