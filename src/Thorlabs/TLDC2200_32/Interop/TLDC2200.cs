/*
 * Wraps a native LED-driver instrument library in a disposable .NET object that exposes one
 * managed method for each exported function. A private nested class declares the native entry
 * points and turns negative status codes into exceptions, using message text fetched from the
 * library itself. Each instance holds a single session handle, either opened by the init call or
 * supplied by the caller. Every public method passes that handle and its arguments to the library,
 * converts 16-bit 0/1 flags to and from Boolean, checks the status and returns it. A constructor
 * must open the session before any other call, and Dispose (or, failing that, the finalizer)
 * closes it once.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Thorlabs.TLDC2200_32.Interop
{
	/// <summary>
	/// Header module for the Thorlabs TLDC2200.
	/// </summary>
	public class TLDC2200 : IDisposable
	{
		#region // P/Invoke ////////////////////////////////////////////////////

		/// <summary>
		/// Holds the native declarations and the shared status check, so every public wrapper
		/// reaches the library and reports errors the same way. Because the class is private,
		/// callers only ever see the managed methods of the outer class.
		/// </summary>
		private class PInvoke
		{
			/// <summary>
			/// Opens the session: the resource string and the two flags go in, and the native side
			/// writes the new session handle into the out parameter. The string uses the default
			/// ANSI marshaling of DllImport. The constructor only ever passes 0 or 1 for the two
			/// flags.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_init", CallingConvention = CallingConvention.StdCall)]
			public static extern int init(string Resource_Name, UInt16 ID_Query, UInt16 Reset_Device, out IntPtr Instrument_Handle);

			/// <summary>
			/// Every entry point after init takes the session as a HandleRef rather than a bare
			/// IntPtr. This keeps the owning wrapper object reachable for the whole native call, so
			/// the finalizer cannot close the session while a call is still running.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_device_count", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_device_count(HandleRef Instrument_Handle, out UInt32 Device_Count);

			/// <summary>
			/// The four StringBuilder arguments are output buffers marshaled as ANSI character
			/// pointers. The marshaler sizes each native buffer from the builder's capacity, so the
			/// caller must create every builder with enough room before calling.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_device_info", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_device_info(HandleRef Instrument_Handle, UInt32 Index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Manufacturer, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Model_Name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Serial_Number, out UInt16 Device_Available, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Resource_Name);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_reset", CallingConvention = CallingConvention.StdCall)]
			public static extern int reset(HandleRef Instrument_Handle);

			/// <summary>
			/// The self-test result comes back as a signed 16-bit value, and the message is written
			/// into a caller-allocated buffer.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_self_test", CallingConvention = CallingConvention.StdCall)]
			public static extern int self_test(HandleRef Instrument_Handle, out Int16 Self_Test_Result, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Self_Test_Message);

			/// <summary>
			/// The instrument's error code is written as a 32-bit integer. The message uses a
			/// caller-sized buffer, like the other text outputs.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_error_query", CallingConvention = CallingConvention.StdCall)]
			public static extern int error_query(HandleRef Instrument_Handle, out Int32 Error_Code, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Error_Message);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_revision_query", CallingConvention = CallingConvention.StdCall)]
			public static extern int revision_query(HandleRef Instrument_Handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Instrument_Driver_Revision, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Firmware_Revision);

			/// <summary>
			/// The head type is marshaled as a plain int, and no enumeration for it is declared in
			/// this file.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_head_info", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_head_info(HandleRef Instrument_Handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Serial_Number, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Name, out int Type);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_limit_current_range", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_limit_current_range(HandleRef Instrument_Handle, UInt16 Terminal, double Voltage, out double Minimum_Current, out double Maximum_Current);

			/// <summary>
			/// The current limit crosses as a 4-byte float, while the voltage limit functions use
			/// double. The managed wrappers keep these exact types, so callers must cast between
			/// them where needed.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setLimitCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int setLimitCurrent(HandleRef Instrument_Handle, float Limit);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getLimitCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int getLimitCurrent(HandleRef Instrument_Handle, out float Limit);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_limit_voltage_range", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_limit_voltage_range(HandleRef Instrument_Handle, UInt16 Terminal, double Current, out double Minimum_Voltage, out double Maximum_Voltage);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_limit_voltage", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_limit_voltage(HandleRef Instrument_Handle, double Limit_Voltage);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_limit_voltage", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_limit_voltage(HandleRef Instrument_Handle, out double Limit_Voltage);

			/// <summary>
			/// The operation mode is a raw 32-bit integer with no enumeration declared here. The
			/// managed side passes any value through unchanged.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setOperationMode", CallingConvention = CallingConvention.StdCall)]
			public static extern int setOperationMode(HandleRef Instrument_Handle, Int32 Operation_Mode);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getOperationMode", CallingConvention = CallingConvention.StdCall)]
			public static extern int getOperationMode(HandleRef Instrument_Handle, out Int32 Operation_Mode);

			/// <summary>
			/// The terminal is a 16-bit unsigned selector that is forwarded as given.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_output_terminal", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_output_terminal(HandleRef Instrument_Handle, UInt16 Terminal);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_output_terminal", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_output_terminal(HandleRef Instrument_Handle, out UInt16 Terminal);

			/// <summary>
			/// On/off flags cross the boundary as 16-bit integers. The public wrappers map Boolean
			/// to 1 or 0 on the way in and read any nonzero value as true on the way out.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setLedOnOff", CallingConvention = CallingConvention.StdCall)]
			public static extern int setLedOnOff(HandleRef Instrument_Handle, UInt16 LED_On_Off);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getLedOnOff", CallingConvention = CallingConvention.StdCall)]
			public static extern int getLedOnOff(HandleRef Instrument_Handle, out UInt16 LED_Output_State);

			/// <summary>
			/// This condition query and the protection queries below each return one 16-bit flag,
			/// which the public wrapper turns into a Boolean.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_output_condition", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_output_condition(HandleRef Instrument_Handle, out UInt16 Output_Condition);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_limit_current_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_limit_current_protection(HandleRef Instrument_Handle, out UInt16 Limit_Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_limit_voltage_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_limit_voltage_protection(HandleRef Instrument_Handle, out UInt16 Limit_Voltage);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_interlock_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_interlock_protection(HandleRef Instrument_Handle, out UInt16 Interlock_Circuit_Protection);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_connection_failure_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_connection_failure_protection(HandleRef Instrument_Handle, out UInt16 Connection_Failure);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_driver_over_temperature_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_driver_over_temperature_protection(HandleRef Instrument_Handle, out UInt16 Driver_Over_Temperature);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_head_over_temperature_protection", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_head_over_temperature_protection(HandleRef Instrument_Handle, out UInt16 Head_Over_Temperature);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setConstCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int setConstCurrent(HandleRef Instrument_Handle, float Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getConstCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int getConstCurrent(HandleRef Instrument_Handle, out float Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_brightness", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_brightness(HandleRef Instrument_Handle, double Brightness);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_brightness", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_brightness(HandleRef Instrument_Handle, out double Brightness);

			/// <summary>
			/// The PWM current is a float, like the constant current, while the PWM frequency below
			/// is a double.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setPWMCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int setPWMCurrent(HandleRef Instrument_Handle, float Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getPWMCurrent", CallingConvention = CallingConvention.StdCall)]
			public static extern int getPWMCurrent(HandleRef Instrument_Handle, out float Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setPWMFrequency", CallingConvention = CallingConvention.StdCall)]
			public static extern int setPWMFrequency(HandleRef Instrument_Handle, double Frequency);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getPWMFrequency", CallingConvention = CallingConvention.StdCall)]
			public static extern int getPWMFrequency(HandleRef Instrument_Handle, out double Frequency);

			/// <summary>
			/// The duty cycle crosses as a 32-bit integer, so fractional values cannot be passed
			/// through this entry point.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setPWMDutyCycle", CallingConvention = CallingConvention.StdCall)]
			public static extern int setPWMDutyCycle(HandleRef Instrument_Handle, int Duty_Cycle);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getPWMDutyCycle", CallingConvention = CallingConvention.StdCall)]
			public static extern int getPWMDutyCycle(HandleRef Instrument_Handle, out int Duty_Cycle);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setPWMCounts", CallingConvention = CallingConvention.StdCall)]
			public static extern int setPWMCounts(HandleRef Instrument_Handle, int Counts);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getPWMCounts", CallingConvention = CallingConvention.StdCall)]
			public static extern int getPWMCounts(HandleRef Instrument_Handle, out int Counts);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_pulse_brightness", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_pulse_brightness(HandleRef Instrument_Handle, double Brightness);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_pulse_brightness", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_pulse_brightness(HandleRef Instrument_Handle, out double Brightness);

			/// <summary>
			/// The pulse on and off times are doubles. Their unit is not defined anywhere in this
			/// file.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_pulse_on_time", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_pulse_on_time(HandleRef Instrument_Handle, double On_Time);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_pulse_on_time", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_pulse_on_time(HandleRef Instrument_Handle, out double On_Time);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_pulse_off_time", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_pulse_off_time(HandleRef Instrument_Handle, double Off_Time);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_pulse_off_time", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_pulse_off_time(HandleRef Instrument_Handle, out double Off_Time);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_pulse_counts", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_pulse_counts(HandleRef Instrument_Handle, Int32 Counts);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_pulse_counts", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_pulse_counts(HandleRef Instrument_Handle, out Int32 Counts);

			/// <summary>
			/// The minimum and maximum modulation currents are set by two separate entry points.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_internal_modulation_current_max", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_internal_modulation_current_max(HandleRef Instrument_Handle, double Current_Max);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_internal_modulation_current_max", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_internal_modulation_current_max(HandleRef Instrument_Handle, out double Current_Max);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_internal_modulation_current_min", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_internal_modulation_current_min(HandleRef Instrument_Handle, double Current_Min);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_internal_modulation_current_min", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_internal_modulation_current_min(HandleRef Instrument_Handle, out double Current_Min);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_internal_modulation_shape", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_internal_modulation_shape(HandleRef Instrument_Handle, Int32 Shape);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_internal_modulation_shape", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_internal_modulation_shape(HandleRef Instrument_Handle, out Int32 Shape);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_internal_modulation_frequency", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_internal_modulation_frequency(HandleRef Instrument_Handle, double Frequency);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_internal_modulation_frequency", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_internal_modulation_frequency(HandleRef Instrument_Handle, out double Frequency);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_ttl_modulation_current", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_ttl_modulation_current(HandleRef Instrument_Handle, double Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_ttl_modulation_current", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_ttl_modulation_current(HandleRef Instrument_Handle, out double Current);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_led_current_measurement", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_led_current_measurement(HandleRef Instrument_Handle, out double Current_Measurement);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_led_voltage_measurement", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_led_voltage_measurement(HandleRef Instrument_Handle, out double Voltage_Measurement);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_temperature_measurement", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_temperature_measurement(HandleRef Instrument_Handle, out double Temperature_Measurement);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_beeper_state", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_beeper_state(HandleRef Instrument_Handle, UInt16 State);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_beeper_state", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_beeper_state(HandleRef Instrument_Handle, out UInt16 State);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_beeper_volume", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_beeper_volume(HandleRef Instrument_Handle, double Volume);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_beeper_volume", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_beeper_volume(HandleRef Instrument_Handle, out double Volume);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_setDispBright", CallingConvention = CallingConvention.StdCall)]
			public static extern int setDispBright(HandleRef Instrument_Handle, Int32 Display_Brightness);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getDispBright", CallingConvention = CallingConvention.StdCall)]
			public static extern int getDispBright(HandleRef Instrument_Handle, out Int32 Display_Brightness);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_auto_dimming", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_auto_dimming(HandleRef Instrument_Handle, UInt16 State);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_auto_dimming", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_auto_dimming(HandleRef Instrument_Handle, out UInt16 State);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_set_temperature_unit", CallingConvention = CallingConvention.StdCall)]
			public static extern int set_temperature_unit(HandleRef Instrument_Handle, int Temperature_Unit);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_temperature_unit", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_temperature_unit(HandleRef Instrument_Handle, out int Temperature_Unit);

			/// <summary>
			/// The register reads return raw Int32 values. No bit names are defined here, so
			/// callers decode the values themselves.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getStatusRegister", CallingConvention = CallingConvention.StdCall)]
			public static extern int getStatusRegister(HandleRef Instrument_Handle, out Int32 Status_Register);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_measurement_status_register", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_measurement_status_register(HandleRef Instrument_Handle, out Int32 Measurement_Status_Register);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_standard_operation_register", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_standard_operation_register(HandleRef Instrument_Handle, out Int32 Standard_Operation_Register);

			/// <summary>
			/// The wavelength and forward bias are read as 4-byte floats.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getWavelength", CallingConvention = CallingConvention.StdCall)]
			public static extern int getWavelength(HandleRef Instrument_Handle, out float Wavelength);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_getForwardBias", CallingConvention = CallingConvention.StdCall)]
			public static extern int getForwardBias(HandleRef Instrument_Handle, out float Forward_Bias);

			/// <summary>
			/// Availability comes back as a 16-bit flag, in the same style as the protection
			/// queries.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_is_equipped_with_temperature_sensor", CallingConvention = CallingConvention.StdCall)]
			public static extern int is_equipped_with_temperature_sensor(HandleRef Instrument_Handle, out UInt16 Temperature_Sensor_Available);

			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_get_head_temperature_sensor_range", CallingConvention = CallingConvention.StdCall)]
			public static extern int get_head_temperature_sensor_range(HandleRef Instrument_Handle, out double Minimum, out double Maximum);

			/// <summary>
			/// Unlike the temperature-sensor query, the fan query is asked per terminal.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_is_equipped_with_fan", CallingConvention = CallingConvention.StdCall)]
			public static extern int is_equipped_with_fan(HandleRef Instrument_Handle, UInt16 Terminal, out UInt16 Fan_Available);

			/// <summary>
			/// This function is called only from Dispose(bool), and its return status is ignored
			/// there.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_close", CallingConvention = CallingConvention.StdCall)]
			public static extern int close(HandleRef Instrument_Handle);

			/// <summary>
			/// Only ThrowError uses this function, to translate a status code into text. It takes
			/// the code as an argument instead of reading one from the instrument.
			/// </summary>
			[DllImport("TLDC2200_32.dll", EntryPoint = "TLDC2200_error_message", CallingConvention = CallingConvention.StdCall)]
			public static extern int error_message(HandleRef Instrument_Handle, Int32 Error_Code, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Error_Message);

			/// <summary>
			/// Treats any negative status as an error and turns it into an exception. Zero and
			/// positive values are returned unchanged, so a wrapper can pass them on to its caller.
			/// For example, -5 throws, 0 returns 0, and 3 returns 3.
			/// </summary>
			public static int TestForError(HandleRef handle, int status)
			{
				if (status < 0)
				{
					// ThrowError always ends in a throw, so control never comes back here after a
					// negative status.
					ThrowError(handle, status);
				}
				return status;
			}

			/// <summary>
			/// Declared to return int, but its body ends in a throw, so it never returns a value.
			/// </summary>
			public static int ThrowError(HandleRef handle, int code)
			{
				// Uses a fixed 256-character capacity for the translated message.
				StringBuilder err_msg = new StringBuilder(256);
				// The status of this lookup is ignored. If the lookup fails, the exception still
				// carries the original code, together with whatever text the buffer holds, which
				// may be empty.
				error_message(handle, code, err_msg);
				// ExternalException keeps the native status in its ErrorCode property, so a caller
				// that catches it can read the numeric code as well as the message.
				throw new ExternalException(err_msg.ToString(), code);
			}
		}
		#endregion
		/// <summary>
		/// The session handle, paired with this object. Dispose(bool) replaces it with a zero
		/// handle after closing the session.
		/// </summary>
		private HandleRef _handle;
		/// <summary>
		/// Instrument Handle
		/// </summary>
		public System.IntPtr Handle
		{
			// Exposes the raw pointer, which reads as IntPtr.Zero after Dispose. Unlike the
			// HandleRef, holding this IntPtr does not keep the wrapper alive, so a caller using it
			// directly must keep the object reachable.
			get { return _handle.Handle; }

		}
		
		#region // Constructor/Destructor //////////////////////////////////////

		/// <summary>
		/// Destructor of class. Always call Dispose before losing the class instance.
		/// </summary>
		~TLDC2200()
		{
			// Runs only when Dispose was not called, because Dispose suppresses finalization. It
			// closes a still-open session through the same path as Dispose.
			Dispose(false);
		}

		/// <summary>
		/// Starts as true, so an object whose constructor threw before finishing counts as already
		/// closed. Both constructors clear the flag only as their last step.
		/// </summary>
		private bool _disposed = true;

		/// <summary>
		/// Initializes the new class instance and a session to the instrument with an already opened handle.
		/// </summary>
		public TLDC2200(System.IntPtr Instrument_Handle)
		{
			// Wraps a handle that was opened elsewhere. No native call is made here, so the handle
			// is not checked. From now on, Dispose will close this handle through the library, so
			// this object takes responsibility for it.
			_handle = new HandleRef(this, Instrument_Handle);
			// Marks the session as open, so Dispose or the finalizer will close it.
			_disposed = false;
		}


		/// <summary>
		/// Initializes the new class instance and establishes the instrument driver session to the Instrument.
		/// </summary>
		public TLDC2200(string Resource_Name, bool ID_Query, bool Reset_Device)
		{
			IntPtr instrHdl;
			// Convert.ToUInt16 turns each Boolean into 1 or 0. The native side writes the session
			// handle into instrHdl.
			int result = PInvoke.init(Resource_Name, Convert.ToUInt16(ID_Query), Convert.ToUInt16(Reset_Device), out instrHdl);
			// The handle is stored before the status check so that, if init fails, ThrowError can
			// pass whatever handle init returned to error_message.
			_handle = new HandleRef(this, instrHdl);
			// On a negative status, the exception leaves the constructor with _disposed still
			// true. Neither Dispose nor the finalizer will then call close on the handle that init
			// wrote.
			PInvoke.TestForError(_handle, result);
			// This line is reached only after init returns a non-negative status. It marks the
			// session as one that Dispose must close.
			_disposed = false;
		}
		#endregion

		#region // General Functions //////////////////////////////////////////

		/// <summary>
		/// Get Device Count
		/// </summary>
		public int get_device_count(out UInt32 Device_Count)
		{
			
			// Every public method below has this shape: call the library with the stored handle,
			// throw if the status is negative, and otherwise return the zero or positive status.
			// The out value is written straight into the caller's variable by the native call,
			// before the check runs.
			int _retVal = PInvoke.get_device_count(_handle, out Device_Count);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Get Device Info
		/// </summary>
		public int get_device_info(UInt32 Index, StringBuilder Manufacturer, StringBuilder Model_Name, StringBuilder Serial_Number, out Boolean Device_Available, StringBuilder Resource_Name)
		{
			// A 16-bit local receives the raw flag, because the native side writes a UInt16 while
			// the public signature offers a Boolean.
			UInt16 __Device_Available;
			// The managed side does not compare Index with the count from get_device_count. Any
			// value goes straight to the library.
			int _retVal = PInvoke.get_device_info(_handle, Index, Manufacturer, Model_Name, Serial_Number, out __Device_Available, Resource_Name);
			// Convert.ToBoolean maps 0 to false and any other value to true, so 1 and 2 both give
			// true. The conversion runs before the status check, so Device_Available is assigned
			// even when the call then throws.
			Device_Available = Convert.ToBoolean(__Device_Available);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Resets the instrument to a known state. The instrument sets all configurable settings to their factory-default values.
		/// </summary>
		public int reset()
		{
			
			// The wrapper keeps no cached instrument settings, so nothing on the managed side
			// needs refreshing after a reset.
			int _retVal = PInvoke.reset(_handle);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Returns the result of a basic self-test of the instrument. If the value of Self Test Result is 0, then the instrument passed. Otherwise, the value is 1. 
		/// </summary>
		public int self_test(out Int16 Self_Test_Result, StringBuilder Self_Test_Message)
		{
			
			// Self_Test_Result is passed back exactly as the library wrote it. The caller supplies
			// the capacity of the message buffer.
			int _retVal = PInvoke.self_test(_handle, out Self_Test_Result, Self_Test_Message);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Returns the oldest error code message string in the error buffer. In addition to returning Error Code and Error Message, this function removes the returned entry from the error buffer. 
		/// </summary>
		public int error_query(out Int32 Error_Code, StringBuilder Error_Message)
		{
			
			// The exception depends only on the status of the query call itself. A queued
			// instrument error therefore comes back through Error_Code while the method returns
			// normally, as long as the call succeeded.
			int _retVal = PInvoke.error_query(_handle, out Error_Code, Error_Message);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Returns the revision of the instrument firmware, instrument driver and instrument driver software.
		/// </summary>
		public int revision_query(StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision)
		{
			
			// Both revision strings are written into caller-owned StringBuilders, and each one
			// needs enough capacity before the call.
			int _retVal = PInvoke.revision_query(_handle, Instrument_Driver_Revision, Firmware_Revision);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Returns information about the instrument LED head. 
		/// </summary>
		public int get_head_info(StringBuilder Serial_Number, StringBuilder Name, out int Type)
		{
			
			// The serial number and name fill caller buffers, and Type is returned as a raw int.
			int _retVal = PInvoke.get_head_info(_handle, Serial_Number, Name, out Type);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		
		/// <summary>
		/// Returns the LED set current min and max range at the given voltage.
		/// </summary>
		public int get_limit_current_range(UInt16 Terminal, double Voltage, out double Minimum_Current, out double Maximum_Current)
		{
			
			// Terminal and Voltage are inputs. The two bounds come back through out parameters,
			// which are assigned before the status check.
			int _retVal = PInvoke.get_limit_current_range(_handle, Terminal, Voltage, out Minimum_Current, out Maximum_Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the LED current limit.
		/// </summary>
		public int setLimitCurrent(float Limit)
		{
			
			// Limit is a float, so a double such as 0.1 must be cast and is stored as the nearest
			// float value, about 0.100000001.
			int _retVal = PInvoke.setLimitCurrent(_handle, Limit);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED current limit.
		/// </summary>
		public int getLimitCurrent(out float Limit)
		{
			
			// The limit is read back as a float, so comparing it with a double the caller set may
			// show a small rounding difference.
			int _retVal = PInvoke.getLimitCurrent(_handle, out Limit);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED voltage limit min and max range at the given current.
		/// </summary>
		public int get_limit_voltage_range(UInt16 Terminal, double Current, out double Minimum_Voltage, out double Maximum_Voltage)
		{
			
			// Same shape as the current range query, but keyed by Current and returning voltage
			// bounds.
			int _retVal = PInvoke.get_limit_voltage_range(_handle, Terminal, Current, out Minimum_Voltage, out Maximum_Voltage);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the LED voltage limit.
		/// </summary>
		public int set_limit_voltage(double Limit_Voltage)
		{
			
			// Unlike setLimitCurrent, the voltage limit is passed as a double and reaches the
			// library without narrowing.
			int _retVal = PInvoke.set_limit_voltage(_handle, Limit_Voltage);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED voltage limit.
		/// </summary>
		public int get_limit_voltage(out double Limit_Voltage)
		{
			
			int _retVal = PInvoke.get_limit_voltage(_handle, out Limit_Voltage);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the operation mode.
		/// </summary>
		public int setOperationMode(Int32 Operation_Mode)
		{
			
			// Operation_Mode reaches the library unchanged. This method accepts any Int32 value.
			int _retVal = PInvoke.setOperationMode(_handle, Operation_Mode);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the operation mode.
		/// </summary>
		public int getOperationMode(out Int32 Operation_Mode)
		{
			
			int _retVal = PInvoke.getOperationMode(_handle, out Operation_Mode);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the output terminal.
		/// </summary>
		public int set_output_terminal(UInt16 Terminal)
		{
			
			// The terminal is passed unchanged. get_output_terminal reads the selection back.
			int _retVal = PInvoke.set_output_terminal(_handle, Terminal);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the output terminal.
		/// </summary>
		public int get_output_terminal(out UInt16 Terminal)
		{
			
			int _retVal = PInvoke.get_output_terminal(_handle, out Terminal);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Switches the LED output on or off.
		/// </summary>
		public int setLedOnOff(Boolean LED_On_Off)
		{
			
			// Convert.ToUInt16 maps true to 1 and false to 0, the only two values this wrapper can
			// send.
			int _retVal = PInvoke.setLedOnOff(_handle, Convert.ToUInt16(LED_On_Off));
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED output state.
		/// </summary>
		public int getLedOnOff(out Boolean LED_Output_State)
		{
			UInt16 __LED_Output_State;
			int _retVal = PInvoke.getLedOnOff(_handle, out __LED_Output_State);
			// Any nonzero raw state reads as on. The conversion happens before the status check.
			LED_Output_State = Convert.ToBoolean(__LED_Output_State);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the output condition.
		/// </summary>
		public int get_output_condition(out Boolean Output_Condition)
		{
			UInt16 __Output_Condition;
			int _retVal = PInvoke.get_output_condition(_handle, out __Output_Condition);
			// Follows the same raw-flag pattern as get_device_info: a UInt16 local, a Boolean
			// conversion, then the status check.
			Output_Condition = Convert.ToBoolean(__Output_Condition);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the current limit protection state.
		/// </summary>
		public int get_limit_current_protection(out Boolean Limit_Current)
		{
			UInt16 __Limit_Current;
			// Each protection query from here down to head over-temperature repeats this pattern
			// with its own entry point. A nonzero flag becomes true.
			int _retVal = PInvoke.get_limit_current_protection(_handle, out __Limit_Current);
			Limit_Current = Convert.ToBoolean(__Limit_Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the voltage limit protection state.
		/// </summary>
		public int get_limit_voltage_protection(out Boolean Limit_Voltage)
		{
			UInt16 __Limit_Voltage;
			int _retVal = PInvoke.get_limit_voltage_protection(_handle, out __Limit_Voltage);
			Limit_Voltage = Convert.ToBoolean(__Limit_Voltage);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the interlock circuit protection state.
		/// </summary>
		public int get_interlock_protection(out Boolean Interlock_Circuit_Protection)
		{
			UInt16 __Interlock_Circuit_Protection;
			// The Boolean loses the exact raw value: a flag of 1 and a flag of 2 both read as
			// true.
			int _retVal = PInvoke.get_interlock_protection(_handle, out __Interlock_Circuit_Protection);
			Interlock_Circuit_Protection = Convert.ToBoolean(__Interlock_Circuit_Protection);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the connection failure protection state.
		/// </summary>
		public int get_connection_failure_protection(out Boolean Connection_Failure)
		{
			UInt16 __Connection_Failure;
			int _retVal = PInvoke.get_connection_failure_protection(_handle, out __Connection_Failure);
			Connection_Failure = Convert.ToBoolean(__Connection_Failure);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the driver over temperature protection state.
		/// </summary>
		public int get_driver_over_temperature_protection(out Boolean Driver_Over_Temperature)
		{
			UInt16 __Driver_Over_Temperature;
			// The out Boolean is assigned from the converted flag even when the status check then
			// throws.
			int _retVal = PInvoke.get_driver_over_temperature_protection(_handle, out __Driver_Over_Temperature);
			Driver_Over_Temperature = Convert.ToBoolean(__Driver_Over_Temperature);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the head over temperature protection state.
		/// </summary>
		public int get_head_over_temperature_protection(out Boolean Head_Over_Temperature)
		{
			UInt16 __Head_Over_Temperature;
			int _retVal = PInvoke.get_head_over_temperature_protection(_handle, out __Head_Over_Temperature);
			Head_Over_Temperature = Convert.ToBoolean(__Head_Over_Temperature);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the constant current.
		/// </summary>
		public int setConstCurrent(float Current)
		{
			
			// Current is a float, like the current limit, so values given as double must be cast
			// by the caller.
			int _retVal = PInvoke.setConstCurrent(_handle, Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the constant current.
		/// </summary>
		public int getConstCurrent(out float Current)
		{
			
			int _retVal = PInvoke.getConstCurrent(_handle, out Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the brightness.
		/// </summary>
		public int set_brightness(double Brightness)
		{
			
			// Brightness is a double. No range check is made on the managed side.
			int _retVal = PInvoke.set_brightness(_handle, Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the brightness.
		/// </summary>
		public int get_brightness(out double Brightness)
		{
			
			int _retVal = PInvoke.get_brightness(_handle, out Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the PWM current.
		/// </summary>
		public int setPWMCurrent(float Current)
		{
			
			// The PWM current is a float, while the PWM frequency below uses double.
			int _retVal = PInvoke.setPWMCurrent(_handle, Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the PWM current.
		/// </summary>
		public int getPWMCurrent(out float Current)
		{
			
			int _retVal = PInvoke.getPWMCurrent(_handle, out Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the PWM frequency.
		/// </summary>
		public int setPWMFrequency(double Frequency)
		{
			
			int _retVal = PInvoke.setPWMFrequency(_handle, Frequency);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the PWM frequency.
		/// </summary>
		public int getPWMFrequency(out double Frequency)
		{
			
			int _retVal = PInvoke.getPWMFrequency(_handle, out Frequency);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the PWM duty cycle.
		/// </summary>
		public int setPWMDutyCycle(int Duty_Cycle)
		{
			
			// The duty cycle is a whole-number int, passed unchanged.
			int _retVal = PInvoke.setPWMDutyCycle(_handle, Duty_Cycle);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the PWM duty cycle.
		/// </summary>
		public int getPWMDutyCycle(out int Duty_Cycle)
		{
			
			int _retVal = PInvoke.getPWMDutyCycle(_handle, out Duty_Cycle);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the PWM counts.
		/// </summary>
		public int setPWMCounts(int Counts)
		{
			
			// The PWM counts value is an int, passed unchanged. This method does no range check.
			int _retVal = PInvoke.setPWMCounts(_handle, Counts);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the PWM counts.
		/// </summary>
		public int getPWMCounts(out int Counts)
		{
			
			int _retVal = PInvoke.getPWMCounts(_handle, out Counts);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the pulse brightness.
		/// </summary>
		public int set_pulse_brightness(double Brightness)
		{
			
			// The pulse brightness is a double, separate from the constant-mode brightness set by
			// set_brightness.
			int _retVal = PInvoke.set_pulse_brightness(_handle, Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the pulse brightness.
		/// </summary>
		public int get_pulse_brightness(out double Brightness)
		{
			
			int _retVal = PInvoke.get_pulse_brightness(_handle, out Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the pulse on time.
		/// </summary>
		public int set_pulse_on_time(double On_Time)
		{
			
			// The on and off times are set by separate calls. The wrapper does not relate them to
			// each other.
			int _retVal = PInvoke.set_pulse_on_time(_handle, On_Time);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the pulse on time.
		/// </summary>
		public int get_pulse_on_time(out double On_Time)
		{
			
			int _retVal = PInvoke.get_pulse_on_time(_handle, out On_Time);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the pulse off time.
		/// </summary>
		public int set_pulse_off_time(double Off_Time)
		{
			
			int _retVal = PInvoke.set_pulse_off_time(_handle, Off_Time);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the pulse off time.
		/// </summary>
		public int get_pulse_off_time(out double Off_Time)
		{
			
			int _retVal = PInvoke.get_pulse_off_time(_handle, out Off_Time);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the pulse counts.
		/// </summary>
		public int set_pulse_counts(Int32 Counts)
		{
			
			// Counts is an Int32 passed unchanged. This method accepts negative values too.
			int _retVal = PInvoke.set_pulse_counts(_handle, Counts);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the pulse counts.
		/// </summary>
		public int get_pulse_counts(out Int32 Counts)
		{
			
			int _retVal = PInvoke.get_pulse_counts(_handle, out Counts);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the internal modulation maximum current.
		/// </summary>
		public int set_internal_modulation_current_max(double Current_Max)
		{
			
			// The wrapper does not compare the maximum with the minimum set by
			// set_internal_modulation_current_min. Each value goes to the library on its own call.
			int _retVal = PInvoke.set_internal_modulation_current_max(_handle, Current_Max);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the internal modulation maximum current.
		/// </summary>
		public int get_internal_modulation_current_max(out double Current_Max)
		{
			
			int _retVal = PInvoke.get_internal_modulation_current_max(_handle, out Current_Max);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the internal modulation minimum current.
		/// </summary>
		public int set_internal_modulation_current_min(double Current_Min)
		{
			
			int _retVal = PInvoke.set_internal_modulation_current_min(_handle, Current_Min);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the internal modulation minimum current.
		/// </summary>
		public int get_internal_modulation_current_min(out double Current_Min)
		{
			
			int _retVal = PInvoke.get_internal_modulation_current_min(_handle, out Current_Min);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the internal modulation shape.
		/// </summary>
		public int set_internal_modulation_shape(Int32 Shape)
		{
			
			// Shape is a raw Int32 with no enumeration declared here.
			int _retVal = PInvoke.set_internal_modulation_shape(_handle, Shape);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the internal modulation shape.
		/// </summary>
		public int get_internal_modulation_shape(out Int32 Shape)
		{
			
			int _retVal = PInvoke.get_internal_modulation_shape(_handle, out Shape);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the internal modulation frequency.
		/// </summary>
		public int set_internal_modulation_frequency(double Frequency)
		{
			
			// The modulation frequency is a double, forwarded as given.
			int _retVal = PInvoke.set_internal_modulation_frequency(_handle, Frequency);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the internal modulation frequency.
		/// </summary>
		public int get_internal_modulation_frequency(out double Frequency)
		{
			
			int _retVal = PInvoke.get_internal_modulation_frequency(_handle, out Frequency);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the TTL modulation current.
		/// </summary>
		public int set_ttl_modulation_current(double Current)
		{
			
			// The TTL modulation current is a double, unlike the float used for constant and PWM
			// current.
			int _retVal = PInvoke.set_ttl_modulation_current(_handle, Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the TTL modulation current.
		/// </summary>
		public int get_ttl_modulation_current(out double Current)
		{
			
			int _retVal = PInvoke.get_ttl_modulation_current(_handle, out Current);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the measured LED current.
		/// </summary>
		public int get_led_current_measurement(out double Current_Measurement)
		{
			
			// A measurement read: the value comes straight from the library into the out
			// parameter, with no scaling on the managed side.
			int _retVal = PInvoke.get_led_current_measurement(_handle, out Current_Measurement);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the measured LED voltage.
		/// </summary>
		public int get_led_voltage_measurement(out double Voltage_Measurement)
		{
			
			int _retVal = PInvoke.get_led_voltage_measurement(_handle, out Voltage_Measurement);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the measured temperature.
		/// </summary>
		public int get_temperature_measurement(out double Temperature_Measurement)
		{
			
			// This wrapper does not convert between units. set_temperature_unit and
			// get_temperature_unit handle the unit setting.
			int _retVal = PInvoke.get_temperature_measurement(_handle, out Temperature_Measurement);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Switches the beeper on or off.
		/// </summary>
		public int set_beeper_state(Boolean State)
		{
			
			// The beeper flag is sent as 1 for true and 0 for false.
			int _retVal = PInvoke.set_beeper_state(_handle, Convert.ToUInt16(State));
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the beeper state.
		/// </summary>
		public int get_beeper_state(out Boolean State)
		{
			UInt16 __State;
			int _retVal = PInvoke.get_beeper_state(_handle, out __State);
			// Any nonzero raw beeper state reads as true.
			State = Convert.ToBoolean(__State);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the beeper volume.
		/// </summary>
		public int set_beeper_volume(double Volume)
		{
			
			// The volume is a double, passed unchanged.
			int _retVal = PInvoke.set_beeper_volume(_handle, Volume);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the beeper volume.
		/// </summary>
		public int get_beeper_volume(out double Volume)
		{
			
			int _retVal = PInvoke.get_beeper_volume(_handle, out Volume);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the display brightness.
		/// </summary>
		public int setDispBright(Int32 Display_Brightness)
		{
			
			// The display brightness is an Int32, unlike the double brightness values used for the
			// LED.
			int _retVal = PInvoke.setDispBright(_handle, Display_Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the display brightness.
		/// </summary>
		public int getDispBright(out Int32 Display_Brightness)
		{
			
			int _retVal = PInvoke.getDispBright(_handle, out Display_Brightness);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Switches the display auto dimming on or off.
		/// </summary>
		public int set_auto_dimming(Boolean State)
		{
			
			// The auto-dimming flag follows the same Boolean-to-1-or-0 mapping as the other
			// switches.
			int _retVal = PInvoke.set_auto_dimming(_handle, Convert.ToUInt16(State));
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the display auto dimming state.
		/// </summary>
		public int get_auto_dimming(out Boolean State)
		{
			UInt16 __State;
			int _retVal = PInvoke.get_auto_dimming(_handle, out __State);
			State = Convert.ToBoolean(__State);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Sets the temperature unit.
		/// </summary>
		public int set_temperature_unit(int Temperature_Unit)
		{
			
			// The unit is a raw int with no enumeration declared here.
			int _retVal = PInvoke.set_temperature_unit(_handle, Temperature_Unit);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the temperature unit.
		/// </summary>
		public int get_temperature_unit(out int Temperature_Unit)
		{
			
			int _retVal = PInvoke.get_temperature_unit(_handle, out Temperature_Unit);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the status register.
		/// </summary>
		public int getStatusRegister(out Int32 Status_Register)
		{
			
			// The register value is returned as the raw Int32 that the library writes.
			int _retVal = PInvoke.getStatusRegister(_handle, out Status_Register);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the measurement status register.
		/// </summary>
		public int get_measurement_status_register(out Int32 Measurement_Status_Register)
		{
			
			int _retVal = PInvoke.get_measurement_status_register(_handle, out Measurement_Status_Register);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the standard operation register.
		/// </summary>
		public int get_standard_operation_register(out Int32 Standard_Operation_Register)
		{
			
			int _retVal = PInvoke.get_standard_operation_register(_handle, out Standard_Operation_Register);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED head wavelength.
		/// </summary>
		public int getWavelength(out float Wavelength)
		{
			
			// The wavelength is read as a float.
			int _retVal = PInvoke.getWavelength(_handle, out Wavelength);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED head forward bias.
		/// </summary>
		public int getForwardBias(out float Forward_Bias)
		{
			
			int _retVal = PInvoke.getForwardBias(_handle, out Forward_Bias);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns whether the LED head has a temperature sensor.
		/// </summary>
		public int is_equipped_with_temperature_sensor(out Boolean Temperature_Sensor_Available)
		{
			UInt16 __Temperature_Sensor_Available;
			// The sensor flag becomes a Boolean, with any nonzero value meaning available.
			int _retVal = PInvoke.is_equipped_with_temperature_sensor(_handle, out __Temperature_Sensor_Available);
			Temperature_Sensor_Available = Convert.ToBoolean(__Temperature_Sensor_Available);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns the LED head temperature sensor range.
		/// </summary>
		public int get_head_temperature_sensor_range(out double Minimum, out double Maximum)
		{
			
			// Both bounds come back through out parameters in one call.
			int _retVal = PInvoke.get_head_temperature_sensor_range(_handle, out Minimum, out Maximum);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}

		/// <summary>
		/// Returns whether the given terminal is equipped with a fan.
		/// </summary>
		public int is_equipped_with_fan(UInt16 Terminal, out Boolean Fan_Available)
		{
			UInt16 __Fan_Available;
			// The terminal selects which output is asked about, and the 16-bit answer becomes a
			// Boolean.
			int _retVal = PInvoke.is_equipped_with_fan(_handle, Terminal, out __Fan_Available);
			Fan_Available = Convert.ToBoolean(__Fan_Available);
			PInvoke.TestForError(_handle, _retVal);
			return _retVal;
		}
		#endregion

		#region // IDisposable ///////////////////////////////////////////////

		/// <summary>
		/// Closes the instrument driver session.
		/// </summary>
		public void Dispose()
		{
			// After the session is closed, SuppressFinalize stops the finalizer from running
			// Dispose(false) later for this object.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposing argument is never read. The explicit path and the finalizer path do the
		/// same work, because the only resource held is the native session.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// Skips closing when the constructor never finished or the object was already
			// disposed.
			if (!_disposed)
			{
				// A zero handle, for example one passed to the IntPtr constructor, is never sent
				// to close.
				if (!Handle.Equals(IntPtr.Zero))
				{
					// The status returned by close is ignored, so disposing never throws because
					// of a failure reported by the library.
					PInvoke.close(_handle);
					// Replaces the handle with a zero one, so Handle reads IntPtr.Zero afterwards.
					// The public methods do not check _disposed and would pass this zero handle to
					// the library.
					_handle = new HandleRef(null, IntPtr.Zero);
				}
			}
			// Set unconditionally, so a second Dispose call or a later finalizer run does nothing.
			_disposed = true;
		}
		#endregion
	}
}
