/* Stand-in for wininet.dll's InternetGetConnectedState, which the client's
 * InternetConnectionValidator calls through DllImport("wininet.dll"); Mono resolves that
 * name to libwininet.so beside the calling assembly. It answers from the machine's real
 * interfaces: connected when one is up, running and not loopback. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *entry;
    int connected = 0;

    (void)reserved;
    *flags = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (entry = list; entry != NULL; entry = entry->ifa_next) {
        unsigned int state = entry->ifa_flags;
        if ((state & IFF_UP) && (state & IFF_RUNNING) && !(state & IFF_LOOPBACK))
            connected = 1;
    }
    freeifaddrs(list);
    if (connected)
        *flags = INTERNET_CONNECTION_LAN;
    return connected;
}
