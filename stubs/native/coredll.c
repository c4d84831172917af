/*
 * Stand-in for the handheld's coredll.dll (Windows CE), built as a shared library for Mono.
 * Only the functions WindowsMobileDevice.WinCE and DatePickerWithLabelAbove call are here:
 * TAPI line* for the phone line (lineGetGeneralInfo is in cellcore.c), PlaySound, LocalAlloc and
 * LocalFree, SetSystemTime, PowerPolicyNotify and SendMessage. The signatures follow the
 * managed declarations, as Mono marshals them on 64-bit Linux (String as a UTF-8 char *,
 * bool as a 4-byte int, ref as a pointer).
 */
#include <stdint.h>
#include <stdlib.h>

#define LMEM_ZEROINIT 0x0040

/* What the handles given out point at; nothing reads them. */
static int lineApp, line;

/* One line application with one line device. */
uint32_t lineInitializeEx(void **hLineApp, void *hInstance, void *callback, const char *friendlyAppName,
	int32_t *numDevs, int32_t *apiVersion, void *lineInitializeExParams)
{
	*hLineApp = &lineApp;
	*numDevs = 1;
	return 0;
}

/* The line takes the highest version asked for. */
int32_t lineNegotiateAPIVersion(void *hLineApp, uint32_t deviceID, uint32_t apiLowVersion, uint32_t apiHighVersion,
	uint32_t *apiVersion, void *extensionID)
{
	*apiVersion = apiHighVersion;
	return 0;
}

int32_t lineOpen(void *hLineApp, uint32_t deviceID, void **hLine, uint32_t apiVersion, uint32_t extVersion,
	uint32_t callbackInstance, uint32_t privileges, uint32_t mediaModes, void *callParams)
{
	*hLine = &line;
	return 0;
}

int32_t lineClose(void *hLine)
{
	return 0;
}

int32_t lineShutdown(void *hLineApp)
{
	return 0;
}

/* This machine has no speaker to speak of: nothing is played, and the sound counts as started. */
int32_t PlaySound(const char *sound, void *hModule, int32_t flags)
{
	return 1;
}

void *LocalAlloc(uint32_t flags, uint32_t bytes)
{
	if (flags & LMEM_ZEROINIT)
		return calloc(1, bytes);
	return malloc(bytes);
}

/* NULL means freed. */
void *LocalFree(void *mem)
{
	free(mem);
	return NULL;
}

/* The handheld's clock would be set here. This machine's clock is never touched. */
int32_t SetSystemTime(const void *systemTime)
{
	return 1;
}

int32_t PowerPolicyNotify(uint32_t message, uint32_t data)
{
	return 1;
}

/* The message goes nowhere; 0 is what a window gives for a key message it has handled. */
int32_t SendMessage(void *hWnd, uint32_t msg, int32_t wParam, int32_t lParam)
{
	return 0;
}
