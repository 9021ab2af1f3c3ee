/*
 * Stand-in for SendARP of the Windows IP helper DLL (iphlpapi), which ArpClient calls under Mono.
 * Built into libiphlpapi.so by Native.targets. It sends no traffic: it answers from an ARP table
 * in the format of /proc/net/arp, that file or the one that the ARP_TABLE environment variable
 * names. An address the table does not hold, or holds as incomplete (flags 0x0), gives
 * ERROR_BAD_NET_NAME.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <arpa/inet.h>

#define ERROR_BAD_NET_NAME 67

int SendARP(uint32_t destination, uint32_t source, uint8_t *mac, uint32_t *length)
{
    const char *table = getenv("ARP_TABLE");
    char wanted[INET_ADDRSTRLEN], line[512], address[64], hardware[64];
    unsigned int type, flags, bytes[8];
    struct in_addr in;
    FILE *f;
    int result = ERROR_BAD_NET_NAME;

    (void)source;
    in.s_addr = destination;
    inet_ntop(AF_INET, &in, wanted, sizeof wanted);
    f = fopen(table && *table ? table : "/proc/net/arp", "r");
    if (!f)
        return ERROR_BAD_NET_NAME;
    while (result != 0 && fgets(line, sizeof line, f)) {
        if (sscanf(line, "%63s %x %x %63s", address, &type, &flags, hardware) != 4)
            continue;
        if (strcmp(address, wanted) != 0 || flags == 0)
            continue;
        int count = sscanf(hardware, "%x:%x:%x:%x:%x:%x:%x:%x", &bytes[0], &bytes[1], &bytes[2],
                           &bytes[3], &bytes[4], &bytes[5], &bytes[6], &bytes[7]);
        if (count > (int)*length)
            count = *length;
        for (int i = 0; i < count; i++)
            mac[i] = (uint8_t)bytes[i];
        *length = count;
        result = 0;
    }
    fclose(f);
    return result;
}
