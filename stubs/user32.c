/* A plain stand-in for Windows' User32 EnumDisplayDevices, since no display devices are here.
   At every call it reads the monitors from the text file that USER32_DISPLAYS names, one a line:
   adapter name|monitor DeviceID|monitor DeviceKey
   gcc builds it as libUser32.so (see User32.targets), which Mono loads for [DllImport("User32.dll")]. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
	int cb;
	char DeviceName[32];
	char DeviceString[128];
	int StateFlags;
	char DeviceID[128];
	char DeviceKey[128];
} DISPLAY_DEVICE;

static void Copy(char *to, const char *from, size_t size)
{
	strncpy(to, from, size - 1);
	to[size - 1] = '\0';
}

/* With lpDevice NULL it gives adapter iDevNum, the distinct adapters in the order they first
   appear; with an adapter's name it gives that adapter's monitor iDevNum. Otherwise it returns 0
   and leaves the struct as it was. */
int EnumDisplayDevices(const char *lpDevice, int iDevNum, DISPLAY_DEVICE *d, int dwFlags)
{
	const char *path = getenv("USER32_DISPLAYS");
	FILE *file = path ? fopen(path, "r") : NULL;
	char line[1024], adapters[64][32];
	int adapterCount = 0, monitor = 0, found = 0;

	if(file == NULL)
		return 0;
	while(!found && fgets(line, sizeof line, file))
	{
		char *id = strchr(line, '|'), *key = id ? strchr(id + 1, '|') : NULL;
		if(key == NULL)
			continue;
		*id++ = '\0';
		*key++ = '\0';
		key[strcspn(key, "\r\n")] = '\0';
		if(lpDevice == NULL)
		{
			int i = 0;
			while(i < adapterCount && strncmp(adapters[i], line, 31) != 0)
				i++;
			if(i < adapterCount || adapterCount == 64)
				continue;
			Copy(adapters[adapterCount++], line, 32);
			if(adapterCount - 1 == iDevNum)
			{
				Copy(d->DeviceName, line, sizeof d->DeviceName);
				found = 1;
			}
		}
		else if(strcmp(lpDevice, line) == 0 && monitor++ == iDevNum)
		{
			snprintf(d->DeviceName, sizeof d->DeviceName, "%s\\Monitor%d", line, iDevNum);
			Copy(d->DeviceID, id, sizeof d->DeviceID);
			Copy(d->DeviceKey, key, sizeof d->DeviceKey);
			found = 1;
		}
	}
	fclose(file);
	return found;
}
