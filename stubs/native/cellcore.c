/*
 * Stand-in for the handheld's cellcore.dll (Windows Mobile), built as a shared library for Mono.
 * Only the functions WindowsMobileDevice.WinCE calls are here: the connection manager's
 * ConnMgr* calls, which always find a connected network, and TAPI's lineGetGeneralInfo, which
 * names the phone. The signatures follow the managed declarations, as Mono marshals them on
 * 64-bit Linux (String as a UTF-8 char *, ref as a pointer).
 */
#include <stdint.h>
#include <string.h>

#define CONNMGR_STATUS_CONNECTED    0x10
#define CONNMGR_STATUS_DISCONNECTED 0x20

/* The phone the line reports. */
static const char *manufacturer = "Handheld stand-in";
static const char *model = "WM 6.5";
static const char *revision = "1.0";
static const char *serialNumber = "357000000000001";	/* IMEI */
static const char *subscriberNumber = "310260000000001";	/* IMSI */

/* What the connection handle points at; nothing reads it. */
static int connection;
static int connected;

/* Every URL is reached through the Internet network (IID_DestNetInternet). */
int32_t ConnMgrMapURL(const char *url, uint8_t *networkGuid, int32_t passZero)
{
	static const uint8_t internet[16] = {
		0x44, 0xf1, 0x6e, 0x43, 0xfb, 0xb4, 0x63, 0x48,
		0xa0, 0x41, 0x8f, 0x90, 0x5a, 0x62, 0xc5, 0x72
	};
	memcpy(networkGuid, internet, sizeof(internet));
	return 0;
}

/* The connection comes up at once. */
int32_t ConnMgrEstablishConnectionSync(const void *connectionInfo, void **connectionHandle, uint32_t timeout,
	int32_t *status)
{
	*connectionHandle = &connection;
	connected = 1;
	*status = CONNMGR_STATUS_CONNECTED;
	return 0;
}

int32_t ConnMgrReleaseConnection(void *connectionHandle, int32_t cache)
{
	connected = 0;
	return 0;
}

int32_t ConnMgrConnectionStatus(void *connectionHandle, int32_t *status)
{
	*status = connected ? CONNMGR_STATUS_CONNECTED : CONNMGR_STATUS_DISCONNECTED;
	return 0;
}

/*
 * LINEGENERALINFO: dwTotalSize, dwNeededSize, dwUsedSize, then size and offset of the
 * manufacturer, model, revision, serial number (IMEI) and subscriber number (IMSI); the strings
 * follow as UTF-16 with their terminators, sizes in bytes. When the caller's dwTotalSize is too
 * small, only dwNeededSize and dwUsedSize are filled in, as TAPI does.
 */
int32_t lineGetGeneralInfo(void *hLine, uint8_t *info)
{
	const char *strings[5] = { manufacturer, model, revision, serialNumber, subscriberNumber };
	uint32_t header = 13 * 4;
	uint32_t needed = header;
	uint32_t total, offset, i;
	size_t c, n;

	for (i = 0; i < 5; i++)
		needed += (strlen(strings[i]) + 1) * 2;
	memcpy(&total, info, 4);
	memcpy(info + 4, &needed, 4);
	if (needed > total) {
		memcpy(info + 8, &header, 4);
		return 0;
	}
	memcpy(info + 8, &needed, 4);
	offset = header;
	for (i = 0; i < 5; i++) {
		uint32_t size = (strlen(strings[i]) + 1) * 2;
		memcpy(info + 12 + i * 8, &size, 4);
		memcpy(info + 16 + i * 8, &offset, 4);
		n = strlen(strings[i]);
		for (c = 0; c <= n; c++) {
			info[offset + c * 2] = (uint8_t) strings[i][c];
			info[offset + c * 2 + 1] = 0;
		}
		offset += size;
	}
	return 0;
}
