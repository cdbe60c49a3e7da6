/*
 * Runs a console loop that reads one command a line from standard input and applies it to a single
 * DC2200Device. The commands search, connect, edit settings by name, set the first parameter, show
 * state, and save or load the settings text. Run dispatches each command, while Set and Show reach
 * the settings object through TypeDescriptor, so they see the same browsable properties,
 * converters and categories a property grid uses. Errors meant for the user are printed and the
 * loop goes on; any other exception ends the program.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using JalviRel.DeviceInterface.EldeRo;
using JalviRel.DsscDevices;

namespace DC2200Host
{
    /// <summary>
    /// Plays the host program's part: creates one DC2200Device and drives it from commands read
    /// on standard input, one a line, editing its settings as a property grid would.
    /// </summary>
    public static class Program
    {
        const string Commands = "Commands: search, connect <resource>, disconnect, set <property> <value>, current <amps>, show, save <file>, load <file>, quit";

        public static void Main()
        {
            DC2200Device device = new DC2200Device();
            IDeviceController controller = device;
            Console.WriteLine("{0}: {1}", controller.Name, controller.Description);
            // The anonymous delegates ignore their arguments and only report that each event
            // fired.
            controller.SetPointReached += delegate { Console.WriteLine("SetPointReached"); };
            controller.NewValues += delegate { Console.WriteLine("NewValues"); };

            string line;
            // Stops at end of input, when ReadLine returns null, or at a line that is quit with
            // nothing but spaces around it.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splitting into at most three words keeps anything after the second word whole,
                // so the value given to set can hold spaces; runs of spaces yield no empty words.
                string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    Run(device, words);
                }
                catch (Exception ex)
                {
                    // The property grid calls setters through reflection, which wraps what they throw
                    Exception inner = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException : ex;
                    // Parameter.SetPoint's ArgumentOutOfRangeException counts as an
                    // ArgumentException here, and FileNotFoundException as an IOException; any
                    // other type is rethrown unchanged and ends the loop.
                    if (!(inner is DeviceUserMsgException || inner is ArgumentException || inner is FormatException || inner is IOException))
                    {
                        throw;
                    }
                    Console.WriteLine(inner.Message);
                }
            }
        }

        static void Run(DC2200Device device, string[] words)
        {
            // The key joins the command to its word count, so a command with the wrong number of
            // words falls to the default and prints the usage line: connect with no resource gives
            // connect/1, for example.
            string command = words[0] + "/" + words.Length;
            switch (command)
            {
                case "search/1":
                    foreach (KeyValuePair<string, string> entry in device.Search())
                    {
                        Console.WriteLine("{0} = {1}", entry.Key, entry.Value);
                    }
                    break;
                case "connect/2":
                    // SetAddress comes first so that Connect targets the chosen resource.
                    device.SetAddress(words[1]);
                    device.Connect();
                    break;
                case "disconnect/1":
                    device.Disconnect();
                    break;
                case "set/3":
                    Set(device.Settings, words[1], words[2]);
                    break;
                case "current/2":
                    // The invariant culture makes 0.5 parse the same in every locale; a value
                    // outside the parameter's Minimum to Maximum throws and leaves the old set
                    // point.
                    device.Parameters[0].SetPoint = double.Parse(words[1], CultureInfo.InvariantCulture);
                    break;
                case "show/1":
                    Show(device);
                    break;
                case "save/2":
                    // The saved text is exactly what load assigns back to SerialisedSettings.
                    File.WriteAllText(words[1], device.SerialisedSettings);
                    break;
                case "load/2":
                    device.SerialisedSettings = File.ReadAllText(words[1]);
                    break;
                default:
                    Console.WriteLine(Commands);
                    break;
            }
        }

        static void Set(object settings, string name, string text)
        {
            // The name lookup is case-sensitive and gives null for an unknown name; properties
            // hidden from the grid are refused just as unknown ones are.
            PropertyDescriptor property = TypeDescriptor.GetProperties(settings)[name];
            if (property == null || !property.IsBrowsable)
            {
                throw new ArgumentException("There is no setting " + name + ".");
            }
            if (property.IsReadOnly)
            {
                throw new ArgumentException("The setting " + name + " is read-only.");
            }
            // The property's own converter turns the text into its type with the invariant
            // culture, for example "2.5" into a double or "Modulated" into ELedMode. SetValue runs
            // the real setter, so its validation and events take place.
            property.SetValue(settings, property.Converter.ConvertFromString(null, CultureInfo.InvariantCulture, text));
        }

        static void Show(DC2200Device device)
        {
            // Settings is null after empty settings text is loaded, and then only the parameter
            // line is printed.
            if (device.Settings != null)
            {
                List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(device.Settings))
                {
                    if (property.IsBrowsable)
                    {
                        properties.Add(property);
                    }
                }
                // Sorted as the property grid shows them, by category then by display name
                properties.Sort((a, b) => string.CompareOrdinal(a.Category + "/" + a.DisplayName, b.Category + "/" + b.DisplayName));
                foreach (PropertyDescriptor property in properties)
                {
                    // Values are written with the same converter and culture that Set reads them
                    // with, so a shown value can be typed back.
                    string value = property.Converter.ConvertToString(null, CultureInfo.InvariantCulture, property.GetValue(device.Settings));
                    Console.WriteLine("{0} / {1} = {2}", property.Category, property.DisplayName, value);
                }
            }
            // This is the same parameter the current command sets.
            Parameter parameter = device.Parameters[0];
            Console.WriteLine("{0}: set point {1} {2}, actual point {3} {2}", parameter.Name,
                parameter.SetPoint.ToString(CultureInfo.InvariantCulture), parameter.Units,
                parameter.ActualPoint.ToString(CultureInfo.InvariantCulture));
        }
    }
}
