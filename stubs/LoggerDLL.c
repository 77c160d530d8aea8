/*
 * Stand-in for LoggerDLL.dll, the logger client DLL, and for the logging
 * service behind it, kept in the calling process. It exports the entry points
 * that src/NativeMethods.cs calls, with the signatures that Mono marshals.
 *
 * Settings, read from the environment:
 *   LOGGER_FLAGS  which standard flags LOGSTART turns on: bit N stands for
 *                 LogFlagCategory N (unset: all on).
 *   LOGGER_LOG    the log file, appended to line by line (unset: stderr).
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <sys/syscall.h>
#include <sys/time.h>
#include <unistd.h>
#include "utf16.h"

#define STANDARD_FLAGS 11
#define CUSTOM_FLAGS 20
#define MAX_FLAG_NAME 1024

/* The standard categories, in LogFlagCategory order. */
enum category
{
    CATEGORY_ERROR, CATEGORY_WARNING, CATEGORY_INFO, CATEGORY_TRACE, CATEGORY_START_STOP, CATEGORY_ENTRY_EXIT,
    CATEGORY_THREAD_START_STOP, CATEGORY_SQL, CATEGORY_CONNECTION, CATEGORY_CTOR_DTOR, CATEGORY_REF_COUNT
};

/* Tags of the standard categories, in LogFlagCategory order. */
static const char *const Tags[STANDARD_FLAGS] =
{
    "ERROR!", "WARNING!", "INFO1", "TRACE1", "STARTSTOP", "ENTRYEXIT",
    "THREADSTARTSTOP", "SQL", "CONNECTION", "CTORDTOR", "REFCOUNT"
};

/* A log flag; its address is the handle that callers hold. Standard flags have no name. */
struct flag
{
    char *name;
    int value;
};

/* A registered logger client. */
struct client
{
    char *name;
    struct flag standard[STANDARD_FLAGS];
    struct flag custom[CUSTOM_FLAGS];
    int customCount;
};

static pthread_mutex_t Lock = PTHREAD_MUTEX_INITIALIZER;
static struct client **Clients;
static int ClientCount;
static int ErrorCount;
static int WarningCount;
static int64_t LastError;
static int64_t LastWarning;

/* The client with this id, or NULL; ids are 1-based indices. Call under Lock. */
static struct client *find_client(int id)
{
    return (id > 0 && id <= ClientCount) ? Clients[id - 1] : NULL;
}

/* Whether handle is one of the client's flags. */
static int owns_flag(const struct client *client, const struct flag *handle)
{
    return handle != NULL
        && ((handle >= client->standard && handle < client->standard + STANDARD_FLAGS)
            || (handle >= client->custom && handle < client->custom + client->customCount));
}

/* Now as a FILETIME: 100 ns ticks since 1601-01-01 UTC. */
static int64_t now_filetime(void)
{
    struct timeval now;
    gettimeofday(&now, NULL);
    return ((int64_t)now.tv_sec + 11644473600LL) * 10000000LL + (int64_t)now.tv_usec * 10;
}

/* Appends one line to the log. Call under Lock. */
static void write_line(const struct client *client, const char *tag, int withThread, const uint16_t *message)
{
    const char *path = getenv("LOGGER_LOG");
    FILE *log = (path != NULL && *path != '\0') ? fopen(path, "a") : stderr;
    if (log == NULL)
    {
        return;
    }

    char *text = utf16_to_utf8(message);
    if (withThread)
    {
        fprintf(log, "%s %s [thread %ld] %s\n", client->name, tag, (long)syscall(SYS_gettid), text);
    }
    else
    {
        fprintf(log, "%s %s %s\n", client->name, tag, text);
    }

    free(text);
    if (log == stderr)
    {
        fflush(log);
    }
    else
    {
        fclose(log);
    }
}

/* Writes message under a standard category while the client's flag for it is on. */
static void log_standard(int id, enum category category, const uint16_t *message)
{
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(id);
    if (client != NULL && client->standard[category].value != 0)
    {
        write_line(client, Tags[category], category == CATEGORY_TRACE || category == CATEGORY_THREAD_START_STOP, message);
        if (category == CATEGORY_ERROR)
        {
            ++ErrorCount;
            LastError = now_filetime();
        }
        else if (category == CATEGORY_WARNING)
        {
            ++WarningCount;
            LastWarning = now_filetime();
        }
    }

    pthread_mutex_unlock(&Lock);
}

int REGISTERLOGGERCLIENT(int *hIdentity)
{
    struct client *client = calloc(1, sizeof(struct client));
    client->name = strdup("");

    pthread_mutex_lock(&Lock);
    Clients = realloc(Clients, sizeof(struct client *) * (ClientCount + 1));
    Clients[ClientCount++] = client;
    *hIdentity = ClientCount;
    pthread_mutex_unlock(&Lock);
    return 1;
}

int SETIDENTITYNAME(int hIdentity, const uint16_t *strIdentity)
{
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    if (client != NULL)
    {
        free(client->name);
        client->name = utf16_to_utf8(strIdentity);
    }

    pthread_mutex_unlock(&Lock);
    return client != NULL;
}

int LOGSTART(int hIdentity)
{
    const char *setting = getenv("LOGGER_FLAGS");
    long bits = (setting != NULL) ? strtol(setting, NULL, 0) : -1;
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    if (client != NULL)
    {
        for (int index = 0; index < STANDARD_FLAGS; ++index)
        {
            client->standard[index].value = (int)((bits >> index) & 1);
        }
    }

    pthread_mutex_unlock(&Lock);
    return client != NULL;
}

void *GETLOGFLAG(int hIdentity, int nFlag)
{
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    void *handle = (client != NULL && nFlag >= 0 && nFlag < STANDARD_FLAGS) ? &client->standard[nFlag] : NULL;
    pthread_mutex_unlock(&Lock);
    return handle;
}

unsigned char LOGFLAGLOG(int hIdentity, void *logFlag, int nFlag)
{
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    struct flag *flag = logFlag;
    int checked = client != NULL && owns_flag(client, flag) && flag->value != 0
        && (flag->value & nFlag) == nFlag;
    pthread_mutex_unlock(&Lock);
    return (unsigned char)checked;
}

void *REGISTERLOGFLAGEX(int hIdentity, int logFlagCategory, const uint16_t *strFlag, int nDefaultVal)
{
    (void)logFlagCategory;
    if (utf16_length(strFlag) > MAX_FLAG_NAME)
    {
        return NULL;
    }

    char *name = utf16_to_utf8(strFlag);
    struct flag *handle = NULL;
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    for (int index = 0; client != NULL && index < client->customCount && handle == NULL; ++index)
    {
        if (strcmp(client->custom[index].name, name) == 0)
        {
            handle = &client->custom[index];
        }
    }

    if (client != NULL && handle == NULL && client->customCount < CUSTOM_FLAGS)
    {
        handle = &client->custom[client->customCount++];
        handle->name = name;
        handle->value = nDefaultVal;
        name = NULL;
    }

    pthread_mutex_unlock(&Lock);
    free(name);
    return handle;
}

void *REGISTERLOGFLAG(int hIdentity, int nCustomFlag, const uint16_t *strFlag)
{
    return REGISTERLOGFLAGEX(hIdentity, nCustomFlag, strFlag, 0);
}

void LOGCUSTOM2(int hIdentity, void *customFlag, const uint16_t *message)
{
    pthread_mutex_lock(&Lock);
    struct client *client = find_client(hIdentity);
    struct flag *flag = customFlag;
    if (client != NULL && owns_flag(client, flag) && flag->value != 0)
    {
        write_line(client, flag->name, 0, message);
    }

    pthread_mutex_unlock(&Lock);
}

int GETLOGGERSTATS(const uint16_t *hostName, int *errorCount, int64_t *ftLastError, int *warningCount, int64_t *ftLastWarning)
{
    (void)hostName;
    pthread_mutex_lock(&Lock);
    *errorCount = ErrorCount;
    *ftLastError = LastError;
    *warningCount = WarningCount;
    *ftLastWarning = LastWarning;
    pthread_mutex_unlock(&Lock);
    return 1;
}

void LOGERROR(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_ERROR, message); }
void LOGWARNING(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_WARNING, message); }
void LOGINFO(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_INFO, message); }
void LOGTRACE(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_TRACE, message); }
void LOGSTARTSTOP(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_START_STOP, message); }
void LOGENTRYEXIT(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_ENTRY_EXIT, message); }
void LOGTHREADSTARTSTOP(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_THREAD_START_STOP, message); }
void LOGSQL(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_SQL, message); }
void LOGCONNECTION(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_CONNECTION, message); }
void LOGCTORDTOR(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_CTOR_DTOR, message); }
void LOGREFCOUNT(int hIdentity, const uint16_t *message) { log_standard(hIdentity, CATEGORY_REF_COUNT, message); }
