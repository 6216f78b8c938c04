/* Stand-in for the ECOM CAN adapter driver (ecommlib.dll), with the entry points the object
   model's ECOMLibrary calls. Built as libecommlib.dll.so, the name .NET probes on Linux for
   DllImport("ecommlib.dll"). One adapter, serial number 1 (0 opens any), on a bus with the
   stand-in controller (../CcpController/ccp_controller.c): a transmitted frame goes to the
   controller and its answer waits in the receive queue. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include "ccp_controller.h"

typedef struct { uint32_t ID; uint8_t data[8]; uint8_t options, DataLength; uint32_t TimeStamp; } EFFMessage;
typedef struct { uint32_t SerialNumber; uint8_t CANOpen, SEROpen, reserved, SyncCANTx;
                 uint32_t DeviceHandle, reserved1, reserved2; uint16_t reserved3; } DeviceInfo;

enum { ECOM_ERR_NONE = 0, ECOM_ERR_NO_DEVICE = 0x80, ECOM_ERR_HANDLE = 0x81, ECOM_ERR_RX_EMPTY = 136 };
#define SERIAL 1u
#define QUEUE 256

static int open_device;
static EFFMessage queue[QUEUE];
static int head, count;

static int valid(uintptr_t handle) { return open_device && handle == 1; }

uintptr_t CANOpen(uint32_t serial, uint8_t baud, uint8_t *error)
{
    if (!ccp_adapter_present() || (serial != 0 && serial != SERIAL)) { *error = ECOM_ERR_NO_DEVICE; return 0; }
    open_device = 1;
    head = count = 0;
    *error = ECOM_ERR_NONE;
    return 1;
}

uint8_t CANSetupDevice(uintptr_t handle, uint8_t command, uint8_t property)
{
    return valid(handle) ? ECOM_ERR_NONE : ECOM_ERR_HANDLE;
}

uint8_t CloseDevice(uintptr_t handle)
{
    if (!valid(handle)) return ECOM_ERR_HANDLE;
    open_device = 0;
    return ECOM_ERR_NONE;
}

uint8_t CANTransmitMessageEx(uintptr_t handle, EFFMessage *message)
{
    if (!valid(handle)) return ECOM_ERR_HANDLE;
    EFFMessage reply = { 0 };
    if (count < QUEUE && ccp_frame(message->ID, message->data, &reply.ID, reply.data))
    {
        reply.DataLength = 8;
        queue[(head + count++) % QUEUE] = reply;
    }
    return ECOM_ERR_NONE;
}

uint8_t CANReceiveMessageEx(uintptr_t handle, EFFMessage *message)
{
    if (!valid(handle)) return ECOM_ERR_HANDLE;
    if (count == 0) return ECOM_ERR_RX_EMPTY;
    *message = queue[head];
    head = (head + 1) % QUEUE;
    count--;
    return ECOM_ERR_NONE;
}

void GetFriendlyErrorMessage(uint8_t error, char *buffer, int size)
{
    const char *text = error == ECOM_ERR_NO_DEVICE ? "No ECOM device is connected."
                     : error == ECOM_ERR_HANDLE ? "The ECOM device handle is not open."
                     : error == ECOM_ERR_RX_EMPTY ? "No message is waiting." : "ECOM error.";
    snprintf(buffer, size, "%s", text);
}

/* Device search: lists the one adapter while it is plugged in. */
static int listed;

uintptr_t StartDeviceSearch(uint8_t flag) { listed = !ccp_adapter_present(); return 1; }

uint8_t FindNextDevice(uintptr_t search, DeviceInfo *info)
{
    if (search != 1 || listed++) return ECOM_ERR_NO_DEVICE;
    memset(info, 0, sizeof *info);
    info->SerialNumber = SERIAL;
    return ECOM_ERR_NONE;
}

uint8_t CloseDeviceSearch(uintptr_t search) { return ECOM_ERR_NONE; }
