/* Stand-in for what the program takes from Windows' kernel32.dll and advapi32.dll.
   Built as libadvapi32.so; kernel32's functions are found when it is also preloaded.
   Drives: $DOS_DEVICES names a table of "<letter>: <NT device path>" lines, and a
   drive-letter path C:\a\b stands for $DRIVES/C/a/b. Hives are folders in Mono's
   registry layout, loaded by a link under $MONO_REGISTRY_PATH/Users. */
#include <ctype.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

#define HKEY_USERS 0x80000003u

typedef struct { int LowPart, HighPart; } LUID;
typedef struct { int PrivilegeCount; LUID Luid; int Attributes; } TOKEN_PRIVILEGES;

/* Windows' privilege names, each at its LUID */
static const char *privileges[] = { "", "", "SeCreateTokenPrivilege",
	"SeAssignPrimaryTokenPrivilege", "SeLockMemoryPrivilege", "SeIncreaseQuotaPrivilege",
	"SeMachineAccountPrivilege", "SeTcbPrivilege", "SeSecurityPrivilege",
	"SeTakeOwnershipPrivilege", "SeLoadDriverPrivilege", "SeSystemProfilePrivilege",
	"SeSystemtimePrivilege", "SeProfileSingleProcessPrivilege",
	"SeIncreaseBasePriorityPrivilege", "SeCreatePagefilePrivilege",
	"SeCreatePermanentPrivilege", "SeBackupPrivilege", "SeRestorePrivilege",
	"SeShutdownPrivilege", "SeDebugPrivilege", "SeAuditPrivilege",
	"SeSystemEnvironmentPrivilege", "SeChangeNotifyPrivilege", "SeRemoteShutdownPrivilege",
	"SeUndockPrivilege", "SeSyncAgentPrivilege", "SeEnableDelegationPrivilege",
	"SeManageVolumePrivilege", "SeImpersonatePrivilege", "SeCreateGlobalPrivilege" };
#define SE_BACKUP 17
#define SE_RESTORE 18

static unsigned enabled; /* bit n: the privilege of LUID n is enabled */

int GetCurrentProcess(void) { return -1; }

int QueryDosDevice(const char *name, char *target, int max)
{
	char letter[8], device[PATH_MAX];
	FILE *table = fopen(getenv("DOS_DEVICES"), "r");
	int count = 0;
	while (table && fscanf(table, "%7s %4095s", letter, device) == 2)
		if (strcasecmp(letter, name) == 0 && (int)strlen(device) + 2 <= max) {
			count = strlen(device) + 2;
			memcpy(target, device, count - 1);
			target[count - 1] = 0;
			break;
		}
	if (table) fclose(table);
	return count;
}

int OpenProcessToken(int process, int access, int *token) { *token = 1; return 1; }

int CloseHandle(int handle) { return handle != 0; }

int LookupPrivilegeValue(const char *system, const char *name, LUID *luid)
{
	for (int i = 2; i < (int)(sizeof privileges / sizeof *privileges); i++)
		if (strcasecmp(privileges[i], name) == 0) {
			luid->LowPart = i;
			luid->HighPart = 0;
			return 1;
		}
	return 0;
}

int AdjustTokenPrivileges(int token, int disable, TOKEN_PRIVILEGES *state, int length, int previous, int returned)
{
	if (state->Attributes & 2)
		enabled |= 1u << state->Luid.LowPart;
	return 1;
}

/* Checks the root key and the privileges; writes the subkey's link path */
static int check(unsigned key, const char *subkey, char *link)
{
	if (key != HKEY_USERS) return 6; /* ERROR_INVALID_HANDLE */
	if ((~enabled >> SE_BACKUP & 1) || (~enabled >> SE_RESTORE & 1)) return 1314; /* ERROR_PRIVILEGE_NOT_HELD */
	int n = snprintf(link, PATH_MAX, "%s/Users/", getenv("MONO_REGISTRY_PATH"));
	mkdir(link, 0777);
	for (; *subkey && n < PATH_MAX - 1; subkey++) link[n++] = tolower((unsigned char)*subkey);
	link[n] = 0;
	return 0;
}

int RegLoadKey(unsigned key, const char *subkey, const char *file)
{
	char link[PATH_MAX], hive[PATH_MAX];
	struct stat st;
	int error = check(key, subkey, link);
	if (error) return error;
	if (lstat(link, &st) == 0) return 183; /* ERROR_ALREADY_EXISTS */
	/* C:\a\b as $DRIVES/C/a/b, each folder made when missing */
	int n = snprintf(hive, sizeof hive, "%s/", getenv("DRIVES"));
	for (; *file && n < PATH_MAX - 1; file++)
		if (*file == '\\' || *file == '/') {
			hive[n] = 0;
			mkdir(hive, 0777);
			hive[n++] = '/';
		} else if (*file != ':')
			hive[n++] = *file;
	hive[n] = 0;
	mkdir(hive, 0777);
	return symlink(hive, link) == 0 ? 0 : 5; /* ERROR_ACCESS_DENIED */
}

int RegUnLoadKey(unsigned key, const char *subkey)
{
	char link[PATH_MAX];
	struct stat st;
	int error = check(key, subkey, link);
	if (error) return error;
	if (lstat(link, &st) != 0 || !S_ISLNK(st.st_mode)) return 2; /* ERROR_FILE_NOT_FOUND */
	return unlink(link) == 0 ? 0 : 5;
}
