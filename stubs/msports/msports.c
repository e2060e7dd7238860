/* Stand-in for the Windows msports.dll (the COM port database): the ports in use are the ones named
 * in environment variable COMDB_PORTS ("1,3": COM1 and COM3); none when it is unset. */
#include <stdlib.h>
#include <string.h>

#define CDB_REPORT_BYTES 1
#define MAX_PORTS 4096

static int handle;

int ComDBOpen(void **hcom)
{
    *hcom = &handle;
    return 0;
}

int ComDBClose(void *hcom)
{
    return 0;
}

/* With no buffer, reports how many ports the database holds (the highest port named); otherwise marks
 * each port in use with a nonzero byte, COM1 first. */
int ComDBGetCurrentPortUsage(void *hcom, unsigned char *buffer, int maxports, int reporttype, int *reported)
{
    const char *env = getenv("COMDB_PORTS");
    const char *p = env;
    int highest = 0;
    if (buffer) memset(buffer, 0, maxports);
    while (p && *p) {
        char *end;
        long port = strtol(p, &end, 10);
        if (end == p) { p++; continue; }
        if (port >= 1 && port <= MAX_PORTS) {
            if (port > highest) highest = (int)port;
            if (buffer && port <= maxports) buffer[port - 1] = 1;
        }
        p = end;
    }
    *reported = buffer ? (highest < maxports ? highest : maxports) : highest;
    return 0;
}
