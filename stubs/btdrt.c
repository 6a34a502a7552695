/*
 * Stand-in for the Bluetooth radio and its Windows CE driver btdrt.dll, which are not here.
 * Only the two calls the SDK makes. The radios in range are the lines "<hex address> <name>"
 * of the text file that the environment variable BTDRT_DEVICES names.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_SERVICE_NOT_ACTIVE 1062
#define ERROR_NOT_FOUND 1168

typedef struct
{
    uint64_t ba;
    uint32_t cod;
    uint16_t clock_offset;
    uint8_t page_scan_mode;
    uint8_t page_scan_period_mode;
    uint8_t page_scan_repetition_mode;
} BthInquiryResult;

/* Opens the file of the radios in range; NULL when BTDRT_DEVICES is unset or unreadable. */
static FILE *open_radios(void)
{
    const char *path = getenv("BTDRT_DEVICES");
    return path ? fopen(path, "r") : NULL;
}

/* Reads the next radio of the file: its address and, in line, its name. 0 at the end. */
static int next_radio(FILE *file, char *line, int size, uint64_t *ba, char **name)
{
    unsigned long long address;
    int offset;
    while (fgets(line, size, file))
    {
        if (sscanf(line, "%llx %n", &address, &offset) != 1)
            continue;
        *ba = address;
        *name = line + offset;
        (*name)[strcspn(*name, "\r\n")] = '\0';
        return 1;
    }
    return 0;
}

/* Lists the radios in range; ERROR_SERVICE_NOT_ACTIVE when there is no radio file. */
int BthPerformInquiry(uint32_t lap, uint8_t length, uint8_t num_responses, uint32_t cBuffer,
                      uint32_t *pcDiscoveredDevices, BthInquiryResult *inquiryList)
{
    FILE *file = open_radios();
    char line[1024], *name;
    uint64_t ba;
    uint32_t count = 0;
    if (!file)
        return ERROR_SERVICE_NOT_ACTIVE;
    while (count < cBuffer && count < num_responses && next_radio(file, line, sizeof line, &ba, &name))
    {
        memset(&inquiryList[count], 0, sizeof inquiryList[count]);
        inquiryList[count++].ba = ba;
    }
    fclose(file);
    *pcDiscoveredDevices = count;
    return 0;
}

/* Writes the name of the radio at *pba as UTF-16, with its terminating zero. */
int BthRemoteNameQuery(uint64_t *pba, uint32_t cBuffer, uint32_t *pcRequired, uint16_t *szString)
{
    FILE *file = open_radios();
    char line[1024], *name;
    uint64_t ba;
    int found = 0;
    size_t i, length;
    if (!file)
        return ERROR_SERVICE_NOT_ACTIVE;
    while (!found && next_radio(file, line, sizeof line, &ba, &name))
        found = ba == *pba;
    fclose(file);
    if (!found)
        return ERROR_NOT_FOUND;
    length = strlen(name);
    *pcRequired = (uint32_t)length + 1;
    if (cBuffer < length + 1)
        return ERROR_INSUFFICIENT_BUFFER;
    for (i = 0; i <= length; i++)
        szString[i] = (unsigned char)name[i];
    return 0;
}
