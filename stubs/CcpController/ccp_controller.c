/* Stand-in for a CAN controller programmed over CCP, behind the ECOM, RP1210 and Kvaser
   stand-ins (no controller or adapter exists here). It answers each command frame (PGN 0xFFF1)
   with a command return frame on PGN 0xFFF0: 0xFF, 0 (OK), the echoed command counter, then five
   data bytes. From its own state it keeps the bytes a PrepareTransfer/Transfer sequence delivers
   (per transfer action) and what Program commands write to memory, and uploads its receipt for
   the last transfer: to the device query (action 1) its identity (ccp_set_identity), to a
   configuration (3) or application (5) load a success. The receipts are entity images as the
   object model's EntityDataSerializer reads them (BinaryDeserializeStream). It accepts any unlock
   key. ccp_set_answering(0) makes it silent, ccp_set_adapter(0) unplugs the adapter. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "ccp_controller.h"

#define REPLY_ID 0x0CFFF0F9u
#define ACTIONS 16
#define MEMORY_LIMIT (16u << 20)

typedef struct { uint8_t *data; int len, cap; } buffer;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int answering = 1, adapter = 1;
static buffer received[ACTIONS], reply, memory;
static int action, expected, upload_pos;
static uint32_t mta;
/* Configuration version, device name, application, OS and loader versions. */
static char identity[5][64];

static void put(buffer *b, int at, const uint8_t *src, int n)
{
    if (at + n > b->cap) { b->cap = (at + n) * 2; b->data = realloc(b->data, b->cap); }
    memcpy(b->data + at, src, n);
    if (at + n > b->len) b->len = at + n;
}

static int copy_out(const buffer *b, uint8_t *out, int cap)
{
    if (out && b->len) memcpy(out, b->data, b->len < cap ? b->len : cap);
    return b->len;
}

static int clip(int n) { return n > 5 ? 5 : n; }

static void transfer(const uint8_t *src, int n)
{
    buffer *b = &received[action];
    if (b->len + n > expected) n = expected - b->len;
    if (n > 0) put(b, b->len, src, n);
}

static void program(const uint8_t *src, int n)
{
    if (mta + n <= MEMORY_LIMIT) put(&memory, (int)mta, src, n);
    mta += n;
}

static void upload(uint8_t *out, int n)
{
    for (int i = 0; i < n; i++, upload_pos++)
        out[i] = upload_pos < reply.len ? reply.data[upload_pos] : 0;
}

/* An entity's binary identifier: the object model's HashCode32 of its class name. */
static int32_t class_id(const char *s)
{
    int32_t n1 = 352654597, n2 = n1, len = (int32_t)strlen(s), pos = 0;
#define WORD(i) (((i) < len ? (uint8_t)s[i] : 0) | (((i) + 1 < len ? (uint8_t)s[(i) + 1] : 0) << 16))
    for (int i = len; i > 0; i -= 4)
    {
        n1 = (int32_t)(((uint32_t)n1 << 5) + (uint32_t)n1 + (uint32_t)(n1 >> 27)) ^ WORD(pos);
        if (i <= 2) break;
        n2 = (int32_t)(((uint32_t)n2 << 5) + (uint32_t)n2 + (uint32_t)(n2 >> 27)) ^ WORD(pos + 2);
        pos += 4;
    }
    return (int32_t)((uint32_t)n1 + (uint32_t)n2 * 1566083941u);
}

static void put32(buffer *b, int at, int32_t v)
{
    uint8_t x[4] = { (uint8_t)v, (uint8_t)(v >> 8), (uint8_t)(v >> 16), (uint8_t)(v >> 24) };
    put(b, at < 0 ? b->len : at, x, 4);
}

/* The receipt for a transfer: header (class, length, version, object count), the object offsets,
   then the objects: the receipt (class, object id, Success), for the device query followed by its
   ConfigurationInfo (string properties point at the List records of the identity). */
static void build_reply(int transfer_action)
{
    const char *name = transfer_action == 1 ? "GetHardwareInfoMessageReceipt"
        : transfer_action == 3 ? "LoadConfigurationFileMessageReceipt"
        : transfer_action == 5 ? "LoadApplicationFileMessageReceipt" : NULL;
    int objects = transfer_action == 1 ? 7 : 1, toc = 16;
    reply.len = 0;
    if (!name) return;
    /* the length is filled in at the end; 812 is the image version 8.12 */
    put32(&reply, -1, class_id(name)); put32(&reply, -1, 0); put32(&reply, -1, 812); put32(&reply, -1, objects);
    for (int i = 0; i < objects; i++) put32(&reply, -1, 0);
    put32(&reply, toc, reply.len);
    put32(&reply, -1, class_id(name)); put32(&reply, -1, 1); put32(&reply, -1, 1);
    if (transfer_action == 1)
    {
        /* ConfigurationVersion, DeviceName, FullDescription, TcpipSetupData, ModelLockingEnabled,
           PasswordLockingEnabled, UniqueIdentifier, AppVersion, OSVersion, LoaderVersion, ScreenInfoData */
        const int32_t info[] = { 2, 3, -1, -1, 0, 0, -1, 4, 5, 6, -1 };
        put32(&reply, -1, 1);
        put32(&reply, toc + 4, reply.len);
        put32(&reply, -1, class_id("ConfigurationInfo")); put32(&reply, -1, 2);
        for (int i = 0; i < 11; i++) put32(&reply, -1, info[i]);
        for (int i = 0; i < 5; i++)
        {
            int len = (int)strlen(identity[i]) + 1;
            put32(&reply, toc + (2 + i) * 4, reply.len);
            put32(&reply, -1, class_id("List")); put32(&reply, -1, len);
            put(&reply, reply.len, (const uint8_t *)identity[i], len);
        }
    }
    put32(&reply, 4, reply.len);
}

int ccp_frame(uint32_t id, const uint8_t d[8], uint32_t *reply_id, uint8_t r[8])
{
    if (((id >> 8) & 0xFFFF) != 0xFFF1) return 0;
    pthread_mutex_lock(&lock);
    int answer = answering;
    if (answer)
    {
        memset(r, 0, 8);
        r[0] = 0xFF;
        r[2] = d[1];
        *reply_id = REPLY_ID;
        switch (d[0])
        {
        case 0x01: case 0x07: case 0x13: break;              /* connect, disconnect, unlock */
        case 0x12: r[3] = 1; r[4] = 0x12; r[5] = 0x34; r[6] = 0x56; r[7] = 0x78; break; /* seed */
        case 0x21:                                           /* prepare transfer: action, length */
            action = (d[2] | d[3] << 8) % ACTIONS;
            expected = d[4] | d[5] << 8 | d[6] << 16 | d[7] << 24;
            received[action].len = 0;
            break;
        case 0x23: transfer(d + 2, 6); break;               /* transfer 6 bytes */
        case 0x03:                                           /* last bytes; an empty one ends */
            if (d[2]) transfer(d + 3, clip(d[2]));
            else { build_reply(action); upload_pos = 0; }
            break;
        case 0x04: upload(r + 3, clip(d[2])); break;         /* upload the reply */
        case 0x02: mta = (uint32_t)d[4] << 24 | d[5] << 16 | d[6] << 8 | d[7]; break;
        case 0x10: memory.len = 0; break;                    /* clear memory for programming */
        case 0x22: program(d + 2, 6); break;
        case 0x18: program(d + 3, clip(d[2])); break;
        default: r[1] = 0x30; break;                         /* unknown command */
        }
    }
    pthread_mutex_unlock(&lock);
    return answer;
}

int ccp_adapter_present(void) { return adapter; }

void ccp_set_answering(int on) { answering = on; }

void ccp_set_adapter(int present) { adapter = present; }

/* The identity the device query reports: name, configuration, application, OS and loader versions. */
void ccp_set_identity(const char *name, const char *configuration, const char *app, const char *os, const char *loader)
{
    const char *fields[5] = { configuration, name, app, os, loader };
    pthread_mutex_lock(&lock);
    for (int i = 0; i < 5; i++) snprintf(identity[i], sizeof identity[i], "%s", fields[i]);
    pthread_mutex_unlock(&lock);
}

/* What the last transfer with this action delivered; returns its length. */
int ccp_received(int transfer_action, uint8_t *out, int cap)
{
    return copy_out(&received[transfer_action % ACTIONS], out, cap);
}

/* The programmed memory from address 0; returns its length. */
int ccp_memory(uint8_t *out, int cap)
{
    return copy_out(&memory, out, cap);
}

void ccp_reset(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < ACTIONS; i++) received[i].len = 0;
    memory.len = reply.len = 0;
    answering = adapter = 1;
    memset(identity, 0, sizeof identity);
    pthread_mutex_unlock(&lock);
}
