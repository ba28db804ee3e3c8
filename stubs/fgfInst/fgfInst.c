/* Stand-in for fgfInst.dll, Garderio's native driver installer for the Windows spooler, which
 * can't be had here. Mono loads it as libfgfInst.so for DllImport("fgfInst.dll"); it checks the
 * driver package and adds ports in this process only, printing what it installs or adds. */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ALREADY_EXISTS 0xB7

/* Form1's [StructLayout(Sequential)] classes; Mono passes `ref` of them as a pointer to a pointer. */
typedef struct { char *pPrinter, *pDriverPath, *pInfFile, *pInfUsb, *pPort; } PRINTERPROPS;
typedef struct { char *pMonitorName, *pPortName, *pHostName; int iPort; } PORTMONPROPS;

struct port { struct port *next; char *name; };
static struct port *ports;

/* Whether file is in folder, with '\' read as '/' and names matched ignoring case as on Windows. */
static int found(const char *folder, const char *file)
{
	char wanted[4096], path[4096], *name, *rest;
	snprintf(wanted, sizeof wanted, "%s/%s", folder, file);
	for (name = wanted; *name; name++)
		if (*name == '\\')
			*name = '/';
	strcpy(path, wanted[0] == '/' ? "" : ".");
	for (name = strtok_r(wanted, "/", &rest); name; name = strtok_r(NULL, "/", &rest)) {
		DIR *dir = opendir(path[0] ? path : "/");
		struct dirent *entry = NULL;
		while (dir && (entry = readdir(dir)) && strcasecmp(entry->d_name, name) != 0)
			;
		if (entry && strlen(path) + strlen(entry->d_name) + 2 < sizeof path)
			strcat(strcat(path, "/"), entry->d_name);
		else
			entry = NULL;
		if (dir)
			closedir(dir);
		if (!entry)
			return 0;
	}
	return 1;
}

int fnInstallPrinter(void *handle, PRINTERPROPS **props)
{
	PRINTERPROPS *p = *props;
	if (!found(p->pDriverPath, p->pInfFile))
		return ERROR_FILE_NOT_FOUND;
	printf("fgfInst: installed printer \"%s\" on port %s from %s\\%s\n", p->pPrinter, p->pPort, p->pDriverPath, p->pInfFile);
	fflush(stdout);
	return 0;
}

int fnAddGarderioTcpPort(void *handle, PORTMONPROPS **props)
{
	PORTMONPROPS *p = *props;
	struct port *port;
	for (port = ports; port; port = port->next)
		if (strcasecmp(port->name, p->pPortName) == 0)
			return ERROR_ALREADY_EXISTS;
	port = malloc(sizeof *port);
	port->name = strdup(p->pPortName);
	port->next = ports;
	ports = port;
	printf("fgfInst: added port %s on monitor \"%s\" for host %s, port %d\n", p->pPortName, p->pMonitorName, p->pHostName, p->iPort);
	fflush(stdout);
	return 0;
}
