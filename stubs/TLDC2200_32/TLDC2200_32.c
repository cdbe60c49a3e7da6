/*
 * Stand-in for the native driver TLDC2200_32.dll and the DC2200 LED drivers behind it.
 * This is not the vendor's code: it is written from the P/Invoke declarations in
 * src/Thorlabs/TLDC2200_32/Interop/TLDC2200.cs, so that the plug-in can run without a device.
 *
 * The attached devices are the serial numbers in the environment variable TLDC2200_DEVICES,
 * separated by spaces. Each device keeps its state for the life of the process, across sessions.
 * The build compiles this file as libTLDC2200_32.dll.so, the name .NET on Linux probes for
 * TLDC2200_32.dll.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define TEXT_SIZE 256
#define MAX_DEVICES 32
#define MAX_SESSIONS 64

/* Status codes; every negative one has a text in error_message. */
#define STATUS_OK 0
#define ERR_NOT_ATTACHED -1001
#define ERR_INVALID_HANDLE -1002
#define ERR_INVALID_INDEX -1003
#define ERR_LIMIT_CURRENT -1004
#define ERR_CONST_CURRENT -1005
#define ERR_OPERATION_MODE -1006
#define ERR_TERMINAL -1007

typedef struct
{
    char serial[TEXT_SIZE];
    uint16_t terminal, led_on, beeper_state, auto_dimming;
    int32_t mode, pwm_duty_cycle, pwm_counts, pulse_counts, modulation_shape, display_brightness, temperature_unit;
    float const_current, limit_current, pwm_current;
    double limit_voltage, brightness, pwm_frequency, pulse_brightness, pulse_on_time, pulse_off_time;
    double modulation_current_max, modulation_current_min, modulation_frequency, ttl_current, beeper_volume;
} device_t;

typedef struct
{
    device_t *device;
} session_t;

static device_t devices[MAX_DEVICES];
static int device_total;
static session_t sessions[MAX_SESSIONS];

static void put_text(char *buffer, const char *text)
{
    if (buffer != NULL)
    {
        snprintf(buffer, TEXT_SIZE, "%s", text);
    }
}

/* The i-th serial number in TLDC2200_DEVICES; returns 0 when there is none. */
static int attached_serial(uint32_t index, char *serial)
{
    const char *list = getenv("TLDC2200_DEVICES");
    uint32_t i = 0;
    while (list != NULL && *list != '\0')
    {
        size_t skip = strspn(list, " "), length;
        list += skip;
        length = strcspn(list, " ");
        if (length == 0)
        {
            break;
        }
        if (i++ == index)
        {
            snprintf(serial, TEXT_SIZE, "%.*s", (int)length, list);
            return 1;
        }
        list += length;
    }
    return 0;
}

static void resource_name(const char *serial, char *resource)
{
    snprintf(resource, TEXT_SIZE, "USB0::0x1313::0x80C8::%s::INSTR", serial);
}

static void reset_device(device_t *device)
{
    char serial[TEXT_SIZE];
    memcpy(serial, device->serial, TEXT_SIZE);
    memset(device, 0, sizeof(*device));
    memcpy(device->serial, serial, TEXT_SIZE);
    device->terminal = 1;
    device->limit_current = 1.0f;
    device->limit_voltage = 10.0;
}

/* The state of the device with this serial number, made at its first use. */
static device_t *find_device(const char *serial)
{
    int i;
    for (i = 0; i < device_total; i++)
    {
        if (strcmp(devices[i].serial, serial) == 0)
        {
            return &devices[i];
        }
    }
    if (device_total == MAX_DEVICES)
    {
        return NULL;
    }
    snprintf(devices[device_total].serial, TEXT_SIZE, "%s", serial);
    reset_device(&devices[device_total]);
    return &devices[device_total++];
}

/* The device of an open session, or NULL for a handle that is no open session. */
static device_t *session_device(void *handle)
{
    session_t *session = (session_t *)handle;
    if (session < sessions || session >= sessions + MAX_SESSIONS)
    {
        return NULL;
    }
    return session->device;
}

static double terminal_maximum(uint16_t terminal)
{
    return terminal == 1 ? 10.0 : 2.0;
}

/* A limit range of a terminal, from 0 to top. */
static int32_t terminal_range(uint16_t terminal, double top, double *minimum, double *maximum)
{
    if (terminal != 1 && terminal != 2)
    {
        return ERR_TERMINAL;
    }
    *minimum = 0.0;
    *maximum = top;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_init(const char *resource, uint16_t id_query, uint16_t reset_flag, void **handle)
{
    char serial[TEXT_SIZE], name[TEXT_SIZE];
    uint32_t i;
    int s;
    (void)id_query;
    *handle = NULL;
    for (i = 0; resource != NULL && attached_serial(i, serial); i++)
    {
        resource_name(serial, name);
        if (strcmp(name, resource) != 0)
        {
            continue;
        }
        for (s = 0; s < MAX_SESSIONS; s++)
        {
            if (sessions[s].device == NULL)
            {
                sessions[s].device = find_device(serial);
                if (sessions[s].device == NULL)
                {
                    return ERR_NOT_ATTACHED;
                }
                if (reset_flag)
                {
                    reset_device(sessions[s].device);
                }
                *handle = &sessions[s];
                return STATUS_OK;
            }
        }
    }
    return ERR_NOT_ATTACHED;
}

EXPORT int32_t TLDC2200_close(void *handle)
{
    if (session_device(handle) == NULL)
    {
        return ERR_INVALID_HANDLE;
    }
    ((session_t *)handle)->device = NULL;
    return STATUS_OK;
}

/* Answers with a null handle too, as a search does before any session is open. */
EXPORT int32_t TLDC2200_get_device_count(void *handle, uint32_t *count)
{
    char serial[TEXT_SIZE];
    if (handle != NULL && session_device(handle) == NULL)
    {
        return ERR_INVALID_HANDLE;
    }
    for (*count = 0; attached_serial(*count, serial); (*count)++)
    {
    }
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_get_device_info(void *handle, uint32_t index, char *manufacturer, char *model,
                                        char *serial_number, uint16_t *available, char *resource)
{
    char serial[TEXT_SIZE], name[TEXT_SIZE];
    *available = 0;
    if (handle != NULL && session_device(handle) == NULL)
    {
        return ERR_INVALID_HANDLE;
    }
    if (!attached_serial(index, serial))
    {
        return ERR_INVALID_INDEX;
    }
    resource_name(serial, name);
    put_text(manufacturer, "Thorlabs");
    put_text(model, "DC2200");
    put_text(serial_number, serial);
    put_text(resource, name);
    *available = 1;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_error_message(void *handle, int32_t code, char *message)
{
    const char *text;
    (void)handle;
    switch (code)
    {
    case STATUS_OK: text = "No error"; break;
    case ERR_NOT_ATTACHED: text = "The resource is not an attached DC2200"; break;
    case ERR_INVALID_HANDLE: text = "The handle is no open session"; break;
    case ERR_INVALID_INDEX: text = "No device at this index"; break;
    case ERR_LIMIT_CURRENT: text = "The current limit is outside the range of the output terminal"; break;
    case ERR_CONST_CURRENT: text = "The current is below 0 A or above the current limit"; break;
    case ERR_OPERATION_MODE: text = "The operation mode is outside 0 to 6"; break;
    case ERR_TERMINAL: text = "The output terminal is neither 1 nor 2"; break;
    default: text = "Unknown status code"; break;
    }
    put_text(message, text);
    return STATUS_OK;
}

/* Opens the body of a function that needs an open session, as device_t *device. */
#define SESSION(handle) \
    device_t *device = session_device(handle); \
    if (device == NULL) \
    { \
        return ERR_INVALID_HANDLE; \
    }

/* A set_/get_ pair that stores the value and gives it back, but refuses it with status where
   refused holds, and changes nothing. */
#define CHECKED(set_name, get_name, type, field, refused, status) \
    EXPORT int32_t TLDC2200_##set_name(void *handle, type value) \
    { \
        SESSION(handle) \
        if (refused) \
        { \
            return status; \
        } \
        device->field = value; \
        return STATUS_OK; \
    } \
    EXPORT int32_t TLDC2200_##get_name(void *handle, type *value) \
    { \
        SESSION(handle) \
        *value = device->field; \
        return STATUS_OK; \
    }

/* A set_/get_ pair that only stores the value and gives it back. */
#define STORED(set_name, get_name, type, field) CHECKED(set_name, get_name, type, field, 0, STATUS_OK)

/* A reading that the stand-in always reports as 0. */
#define ZERO(name, type) \
    EXPORT int32_t TLDC2200_##name(void *handle, type *value) \
    { \
        SESSION(handle) \
        *value = 0; \
        return STATUS_OK; \
    }

STORED(set_limit_voltage, get_limit_voltage, double, limit_voltage)
STORED(setLedOnOff, getLedOnOff, uint16_t, led_on)
STORED(set_brightness, get_brightness, double, brightness)
STORED(setPWMCurrent, getPWMCurrent, float, pwm_current)
STORED(setPWMFrequency, getPWMFrequency, double, pwm_frequency)
STORED(setPWMDutyCycle, getPWMDutyCycle, int32_t, pwm_duty_cycle)
STORED(setPWMCounts, getPWMCounts, int32_t, pwm_counts)
STORED(set_pulse_brightness, get_pulse_brightness, double, pulse_brightness)
STORED(set_pulse_on_time, get_pulse_on_time, double, pulse_on_time)
STORED(set_pulse_off_time, get_pulse_off_time, double, pulse_off_time)
STORED(set_pulse_counts, get_pulse_counts, int32_t, pulse_counts)
STORED(set_internal_modulation_current_max, get_internal_modulation_current_max, double, modulation_current_max)
STORED(set_internal_modulation_current_min, get_internal_modulation_current_min, double, modulation_current_min)
STORED(set_internal_modulation_shape, get_internal_modulation_shape, int32_t, modulation_shape)
STORED(set_internal_modulation_frequency, get_internal_modulation_frequency, double, modulation_frequency)
STORED(set_ttl_modulation_current, get_ttl_modulation_current, double, ttl_current)
STORED(set_beeper_state, get_beeper_state, uint16_t, beeper_state)
STORED(set_beeper_volume, get_beeper_volume, double, beeper_volume)
STORED(setDispBright, getDispBright, int32_t, display_brightness)
STORED(set_auto_dimming, get_auto_dimming, uint16_t, auto_dimming)
STORED(set_temperature_unit, get_temperature_unit, int32_t, temperature_unit)

ZERO(get_output_condition, uint16_t)
ZERO(get_limit_current_protection, uint16_t)
ZERO(get_limit_voltage_protection, uint16_t)
ZERO(get_interlock_protection, uint16_t)
ZERO(get_connection_failure_protection, uint16_t)
ZERO(get_driver_over_temperature_protection, uint16_t)
ZERO(get_head_over_temperature_protection, uint16_t)
ZERO(get_led_voltage_measurement, double)
ZERO(get_temperature_measurement, double)
ZERO(getStatusRegister, int32_t)
ZERO(get_measurement_status_register, int32_t)
ZERO(get_standard_operation_register, int32_t)
ZERO(getForwardBias, float)
ZERO(is_equipped_with_temperature_sensor, uint16_t)

EXPORT int32_t TLDC2200_reset(void *handle)
{
    SESSION(handle)
    reset_device(device);
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_self_test(void *handle, int16_t *result, char *message)
{
    SESSION(handle)
    *result = 0;
    put_text(message, "Self test passed");
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_error_query(void *handle, int32_t *code, char *message)
{
    SESSION(handle)
    *code = 0;
    put_text(message, "No error");
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_revision_query(void *handle, char *driver_revision, char *firmware_revision)
{
    SESSION(handle)
    put_text(driver_revision, "stand-in 1.0");
    put_text(firmware_revision, "stand-in 1.0");
    return STATUS_OK;
}

/* The LED head is a fixed one. */
EXPORT int32_t TLDC2200_get_head_info(void *handle, char *serial_number, char *name, int32_t *type)
{
    SESSION(handle)
    put_text(serial_number, "H0000001");
    put_text(name, "Stand-in LED head");
    *type = 1;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_getWavelength(void *handle, float *wavelength)
{
    SESSION(handle)
    *wavelength = 470.0f;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_get_limit_current_range(void *handle, uint16_t terminal, double voltage,
                                                double *minimum, double *maximum)
{
    SESSION(handle)
    (void)voltage;
    return terminal_range(terminal, terminal_maximum(terminal), minimum, maximum);
}

EXPORT int32_t TLDC2200_get_limit_voltage_range(void *handle, uint16_t terminal, double current,
                                                double *minimum, double *maximum)
{
    SESSION(handle)
    (void)current;
    return terminal_range(terminal, 10.0, minimum, maximum);
}

CHECKED(setLimitCurrent, getLimitCurrent, float, limit_current,
        value < 0.0f || value > terminal_maximum(device->terminal), ERR_LIMIT_CURRENT)
CHECKED(setConstCurrent, getConstCurrent, float, const_current,
        value < 0.0f || value > device->limit_current, ERR_CONST_CURRENT)
CHECKED(setOperationMode, getOperationMode, int32_t, mode, value < 0 || value > 6, ERR_OPERATION_MODE)

/* A terminal with a smaller range lowers the limit and the current to its maximum. */
EXPORT int32_t TLDC2200_set_output_terminal(void *handle, uint16_t terminal)
{
    float maximum;
    SESSION(handle)
    if (terminal != 1 && terminal != 2)
    {
        return ERR_TERMINAL;
    }
    device->terminal = terminal;
    maximum = (float)terminal_maximum(terminal);
    if (device->limit_current > maximum)
    {
        device->limit_current = maximum;
    }
    if (device->const_current > maximum)
    {
        device->const_current = maximum;
    }
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_get_output_terminal(void *handle, uint16_t *terminal)
{
    SESSION(handle)
    *terminal = device->terminal;
    return STATUS_OK;
}

/* The current the LED is driven at: the constant current while the LED is on in mode 0. */
EXPORT int32_t TLDC2200_get_led_current_measurement(void *handle, double *current)
{
    SESSION(handle)
    *current = (device->led_on && device->mode == 0) ? device->const_current : 0.0;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_get_head_temperature_sensor_range(void *handle, double *minimum, double *maximum)
{
    SESSION(handle)
    *minimum = 0.0;
    *maximum = 0.0;
    return STATUS_OK;
}

EXPORT int32_t TLDC2200_is_equipped_with_fan(void *handle, uint16_t terminal, uint16_t *available)
{
    SESSION(handle)
    (void)terminal;
    *available = 0;
    return STATUS_OK;
}
