/*
 * Stand-in for the native flashing library FlashMagicARMCortexEthernet.dll and the dongle it
 * programs, with only the entry points that 001 Programmer calls. The device answers only at the
 * address in the environment variable PROGRAMMER_DEVICE_IP; a connect to any other address fails
 * as a timeout would. Its flash is kept in the file named by PROGRAMMER_FLASH_FILE. Erase, program
 * and verify work on that file from the Intel HEX file they are given, and report progress
 * through the callback with the statuses of OperationStatus (004's Types.cs).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <arpa/inet.h>

#define FLASH_SIZE 0x10000

enum { FM_OK = 0, ERROR_GENERIC = 1 };
enum { Erasing = 0, Programming = 1, ReadingHex = 2, Verifying = 3 };

#pragma pack(push, 1)
typedef struct { int32_t result; uint8_t data[128]; char details[400]; } RESULTS;
typedef struct { int32_t selecteddevice; uint8_t macaddr[6]; int32_t adapterindex; uint32_t ipaddr; } EthernetOptions;
#pragma pack(pop)

typedef int (*progress_fn)(int status, uint32_t value, uint32_t value2, void *param);

static RESULTS results;
static int connected;

static RESULTS *answer(int code, const char *details)
{
    memset(&results, 0, sizeof results);
    results.result = code;
    snprintf(results.details, sizeof results.details, "%s", details);
    return &results;
}

static const char *flash_path(void)
{
    const char *path = getenv("PROGRAMMER_FLASH_FILE");
    return path ? path : "flash.bin";
}

static int load_flash(uint8_t *flash)
{
    FILE *f = fopen(flash_path(), "rb");
    memset(flash, 0xFF, FLASH_SIZE);
    if (!f) return 0;
    fread(flash, 1, FLASH_SIZE, f);
    fclose(f);
    return 1;
}

static int save_flash(const uint8_t *flash)
{
    FILE *f = fopen(flash_path(), "wb");
    if (!f) return 0;
    fwrite(flash, 1, FLASH_SIZE, f);
    fclose(f);
    return 1;
}

/* Reads an Intel HEX file into image; mask marks the bytes it holds. Returns 0 on a bad file. */
static int read_hex(const char *path, uint8_t *image, uint8_t *mask, progress_fn progress)
{
    char line[600];
    uint32_t base = 0, lines = 0;
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    while (fgets(line, sizeof line, f)) {
        unsigned count, addr, type, byte, sum, i;
        if (line[0] != ':' || sscanf(line + 1, "%2x%4x%2x", &count, &addr, &type) != 3) continue;
        sum = count + (addr >> 8) + (addr & 0xFF) + type;
        for (i = 0; i <= count; i++) {
            if (sscanf(line + 9 + 2 * i, "%2x", &byte) != 1) { fclose(f); return 0; }
            sum += byte;
            if (i < count && type == 0) {
                uint32_t at = base + addr + i;
                if (at >= FLASH_SIZE) { fclose(f); return 0; }
                image[at] = (uint8_t)byte;
                mask[at] = 1;
            } else if (i < count && type == 4) {
                base = (i == 0) ? (byte << 24) : (base | (byte << 16));
            }
        }
        if ((sum & 0xFF) != 0) { fclose(f); return 0; }
        if (progress) progress(ReadingHex, ++lines, 0, NULL);
        if (type == 1) break;
    }
    fclose(f);
    return 1;
}

RESULTS *_fm_connect(EthernetOptions *options, int32_t size)
{
    const char *device = getenv("PROGRAMMER_DEVICE_IP");
    struct in_addr wanted;
    if (size < (int32_t)sizeof(EthernetOptions) || !device || inet_pton(AF_INET, device, &wanted) != 1
        || ntohl(wanted.s_addr) != options->ipaddr)
        return answer(ERROR_GENERIC, "Timeout: no answer from the device");
    connected = 1;
    return answer(FM_OK, "");
}

RESULTS *_fm_disconnect(void)
{
    connected = 0;
    return answer(FM_OK, "");
}

void _fm_set_default_timeouts(void)
{
}

RESULTS *_fm_erase(int32_t mode, uint32_t blocks, int32_t protectisp, progress_fn progress, void *param, const char *path)
{
    static uint8_t flash[FLASH_SIZE];
    uint32_t at;
    if (!connected) return answer(ERROR_GENERIC, "Not connected");
    memset(flash, 0xFF, FLASH_SIZE);
    for (at = 0; at < FLASH_SIZE; at += 0x1000)
        if (progress) progress(Erasing, at, FLASH_SIZE, param);
    return save_flash(flash) ? answer(FM_OK, "") : answer(ERROR_GENERIC, "Cannot write the flash");
}

RESULTS *_fm_program(const char *path, int32_t checksums, int32_t fill, uint8_t fillbyte, int32_t protectisp,
                     const char *jitcmd, const char *jitoptions, int32_t jittimeout, int32_t finishopt,
                     int32_t options, progress_fn progress, void *param)
{
    static uint8_t flash[FLASH_SIZE], image[FLASH_SIZE], mask[FLASH_SIZE];
    uint32_t at;
    if (!connected) return answer(ERROR_GENERIC, "Not connected");
    memset(mask, 0, FLASH_SIZE);
    if (!read_hex(path, image, mask, progress)) return answer(ERROR_GENERIC, "Bad hex file");
    load_flash(flash);
    for (at = 0; at < FLASH_SIZE; at++) {
        if (!mask[at]) continue;
        flash[at] = image[at];
        if (progress && (at & 0xF) == 0) progress(Programming, at, FLASH_SIZE, param);
    }
    return save_flash(flash) ? answer(FM_OK, "") : answer(ERROR_GENERIC, "Cannot write the flash");
}

RESULTS *_fm_verify(const char *path, int32_t ignorechecksumlocs, progress_fn progress, void *param)
{
    static uint8_t flash[FLASH_SIZE], image[FLASH_SIZE], mask[FLASH_SIZE];
    uint32_t at;
    if (!connected) return answer(ERROR_GENERIC, "Not connected");
    memset(mask, 0, FLASH_SIZE);
    if (!read_hex(path, image, mask, NULL)) return answer(ERROR_GENERIC, "Bad hex file");
    load_flash(flash);
    for (at = 0; at < FLASH_SIZE; at++) {
        if (!mask[at]) continue;
        if (progress && (at & 0xF) == 0) progress(Verifying, at, FLASH_SIZE, param);
        if (flash[at] != image[at]) {
            RESULTS *r = answer(ERROR_GENERIC, "Verify failed");
            snprintf(r->details, sizeof r->details, "Verify failed at 0x%05X", at);
            return r;
        }
    }
    return answer(FM_OK, "");
}
