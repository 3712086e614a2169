/*
 * Stand-in for the Windows API GetAdaptersInfo (iphlpapi.dll), which 001 Programmer's IPConfig
 * calls. It fills the IP_ADAPTER_INFO list, laid out as IPConfig.cs declares it for this platform,
 * from the machine's real IPv4 interfaces (getifaddrs). As on Windows, a buffer that is too small
 * gets ERROR_BUFFER_OVERFLOW and the size that is needed.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <unistd.h>

#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_NO_DATA 232
#define MIB_IF_TYPE_ETHERNET 6
#define MIB_IF_TYPE_LOOPBACK 24

typedef struct IP_ADDR_STRING {
    struct IP_ADDR_STRING *Next;
    char IpAddress[16];
    char IpMask[16];
    int32_t Context;
} IP_ADDR_STRING;

typedef struct IP_ADAPTER_INFO {
    struct IP_ADAPTER_INFO *Next;
    int32_t ComboIndex;
    char AdapterName[260];
    char Description[132];
    uint32_t AddressLength;
    uint8_t Address[6];
    int32_t Index;
    uint32_t Type;
    uint32_t DhcpEnabled;
    IP_ADDR_STRING *CurrentIpAddress;
    IP_ADDR_STRING IpAddressList;
    IP_ADDR_STRING GatewayList;
    IP_ADDR_STRING DhcpServer;
    int32_t HaveWins;
    IP_ADDR_STRING PrimaryWinsServer;
    IP_ADDR_STRING SecondaryWinsServer;
    int32_t LeaseObtained;
    int32_t LeaseExpires;
} IP_ADAPTER_INFO;

static void read_mac(const char *name, uint8_t *mac)
{
    struct ifreq request;
    int fd = socket(AF_INET, SOCK_DGRAM, 0);
    memset(&request, 0, sizeof request);
    snprintf(request.ifr_name, sizeof request.ifr_name, "%s", name);
    if (fd >= 0 && ioctl(fd, SIOCGIFHWADDR, &request) == 0)
        memcpy(mac, request.ifr_hwaddr.sa_data, 6);
    if (fd >= 0) close(fd);
}

int32_t GetAdaptersInfo(IP_ADAPTER_INFO *adapters, int64_t *size)
{
    struct ifaddrs *all, *ifa;
    int64_t count = 0, needed;
    IP_ADAPTER_INFO *entry = adapters;

    if (getifaddrs(&all) != 0) return ERROR_NO_DATA;
    for (ifa = all; ifa; ifa = ifa->ifa_next)
        if (ifa->ifa_addr && ifa->ifa_addr->sa_family == AF_INET) count++;
    needed = count * (int64_t)sizeof(IP_ADAPTER_INFO);
    if (count == 0) { freeifaddrs(all); return ERROR_NO_DATA; }
    if (!adapters || *size < needed) { *size = needed; freeifaddrs(all); return ERROR_BUFFER_OVERFLOW; }

    memset(adapters, 0, needed);
    for (ifa = all; ifa; ifa = ifa->ifa_next) {
        if (!ifa->ifa_addr || ifa->ifa_addr->sa_family != AF_INET) continue;
        snprintf(entry->AdapterName, sizeof entry->AdapterName, "%s", ifa->ifa_name);
        snprintf(entry->Description, sizeof entry->Description, "%s", ifa->ifa_name);
        entry->Index = (int32_t)if_nametoindex(ifa->ifa_name);
        entry->ComboIndex = entry->Index;
        entry->Type = (ifa->ifa_flags & IFF_LOOPBACK) ? MIB_IF_TYPE_LOOPBACK : MIB_IF_TYPE_ETHERNET;
        entry->AddressLength = 6;
        read_mac(ifa->ifa_name, entry->Address);
        inet_ntop(AF_INET, &((struct sockaddr_in *)ifa->ifa_addr)->sin_addr, entry->IpAddressList.IpAddress, 16);
        if (ifa->ifa_netmask)
            inet_ntop(AF_INET, &((struct sockaddr_in *)ifa->ifa_netmask)->sin_addr, entry->IpAddressList.IpMask, 16);
        entry->CurrentIpAddress = &entry->IpAddressList;
        entry->Next = (entry + 1 < adapters + count) ? entry + 1 : NULL;
        entry++;
    }
    freeifaddrs(all);
    return 0;
}
