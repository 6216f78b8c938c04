/* Stand-in for a vendor's RP1210 (32-bit API) adapter driver, with the entry points the object
   model's RP121032 calls; the RP1210 conduit's driver setting names this file (librp1210stub.so).
   One J1939 device (id 1) on a bus with the stand-in controller (../CcpController/ccp_controller.c).
   A sent message is [PGN 3 bytes LE][priority][source][destination][data]; each controller answer
   is read as [timestamp 4][PGN 3 bytes LE][priority][source][destination][8 data bytes]. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include "ccp_controller.h"

enum { ERR_INVALID_CLIENT_ID = 129, ERR_CLIENT_ALREADY_CONNECTED = 130, ERR_INVALID_DEVICE = 134,
       ERR_HARDWARE_NOT_RESPONDING = 142 };
#define DEVICE_ID 1
#define QUEUE 256
#define FRAME 18

static int connected;
static uint8_t queue[QUEUE][FRAME];
static int head, count;
static uint32_t clock_ms;

short RP1210_ClientConnect(void *hwnd, short device, const char *protocol, int tx, int rx, short packetizing)
{
    if (!ccp_adapter_present()) return ERR_HARDWARE_NOT_RESPONDING;
    if (device != DEVICE_ID) return ERR_INVALID_DEVICE;
    if (connected) return ERR_CLIENT_ALREADY_CONNECTED;
    connected = 1;
    head = count = 0;
    return 0;
}

short RP1210_ClientDisconnect(short client)
{
    if (!connected || client != 0) return ERR_INVALID_CLIENT_ID;
    connected = 0;
    return 0;
}

short RP1210_SendCommand(short command, short client, const uint8_t *data, short size)
{
    return connected && client == 0 ? 0 : ERR_INVALID_CLIENT_ID;
}

short RP1210_SendMessage(short client, const uint8_t *m, short size, short notify, short block)
{
    if (!connected || client != 0) return ERR_INVALID_CLIENT_ID;
    uint8_t data[8] = { 0 }, reply[8];
    uint32_t id = (uint32_t)(m[3] & 7) << 26 | (uint32_t)(m[0] | m[1] << 8 | m[2] << 16) << 8 | m[4], reply_id;
    memcpy(data, m + 6, size - 6 < 8 ? size - 6 : 8);
    if (count < QUEUE && ccp_frame(id, data, &reply_id, reply))
    {
        uint8_t *f = queue[(head + count++) % QUEUE];
        clock_ms++;
        memcpy(f, &clock_ms, 4);
        f[4] = reply_id >> 8; f[5] = reply_id >> 16; f[6] = (reply_id >> 24) & 3;
        f[7] = (reply_id >> 26) & 7; f[8] = reply_id; f[9] = m[4];
        memcpy(f + 10, reply, 8);
    }
    return 0;
}

short RP1210_ReadMessage(short client, uint8_t *buffer, short size, short block)
{
    if (!connected || client != 0) return -ERR_INVALID_CLIENT_ID;
    if (!ccp_adapter_present()) return -ERR_HARDWARE_NOT_RESPONDING;
    if (count == 0 || size < FRAME) return 0;
    memcpy(buffer, queue[head], FRAME);
    head = (head + 1) % QUEUE;
    count--;
    return FRAME;
}

short RP1210_GetErrorMsg(short code, char *text)
{
    snprintf(text, 80, "%s", code == ERR_HARDWARE_NOT_RESPONDING ? "Hardware not responding (adapter not connected)"
                          : code == ERR_INVALID_DEVICE ? "Invalid device" : "RP1210 driver error");
    return 0;
}
