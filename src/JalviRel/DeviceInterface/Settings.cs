/*
 * Gives device settings two events, one raised before a change can be refused and one raised after
 * it, and converts a settings object to and from XML text. The protected raisers are for
 * subclasses to call around each setter, and each does nothing when no handler is attached.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace JalviRel.DeviceInterface
{
    /// <summary>
    /// The base of a device's settings. Subclasses raise ValidatingSetting before and
    /// SettingChanged after each change, and are saved as XML, less what they mark XmlIgnore.
    /// </summary>
    public abstract class Settings
    {
        public event PropertyChangedEventHandler SettingChanged;

        public event EventHandler<ValidatingSettingEventArgs> ValidatingSetting;

        protected void OnSettingChanged(PropertyChangedEventArgs e)
        {
            if (SettingChanged != null)
            {
                SettingChanged(this, e);
            }
        }

        protected void OnValidatingSetting(ValidatingSettingEventArgs e)
        {
            if (ValidatingSetting != null)
            {
                ValidatingSetting(this, e);
            }
        }

        public static string Serialize(Settings settings)
        {
            // The serializer is built for the runtime type, so a subclass's public properties are
            // written and not just the base's.
            XmlSerializer serializer = new XmlSerializer(settings.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, settings);
                return writer.ToString();
            }
        }

        public static object Deserialize(Type type, string text)
        {
            // The caller passes the concrete type and casts the object that comes back.
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader reader = new StringReader(text))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
