using System.ComponentModel;

namespace JalviRel.DeviceInterface
{
    /// <summary>
    /// Raised before a setting takes a new value. Setting Cancel refuses the value.
    /// </summary>
    public class ValidatingSettingEventArgs : CancelEventArgs
    {
        public ValidatingSettingEventArgs(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; private set; }

        public object Value { get; private set; }
    }
}
