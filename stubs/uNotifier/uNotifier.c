/* Stands in for the device's notification service behind BlackBerryTools.NotificationHelper. */
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MAX_PENDING 32

/* One pending notification per app id. */
struct notification
{
    char app_id[128];
    char title[256];
    char message[1024];
    time_t due;
};

static struct notification pending[MAX_PENDING];
static int pending_count = 0;
/* When the last notification that came due was delivered; 0 while none was. */
static time_t last_delivered = 0;

static int find(const char *appId)
{
    for (int i = 0; i < pending_count; i++)
    {
        if (strcmp(pending[i].app_id, appId) == 0)
            return i;
    }
    return -1;
}

static void drop(int i)
{
    pending[i] = pending[--pending_count];
}

/* Records the app's notification, due sec_delay seconds from now; it replaces the app's pending one. */
void u_start_notification(const char *appId, const char *title, const char *message, int sec_delay)
{
    int i = find(appId);
    if (i < 0)
    {
        if (pending_count == MAX_PENDING)
            return;
        i = pending_count++;
    }
    snprintf(pending[i].app_id, sizeof pending[i].app_id, "%s", appId);
    snprintf(pending[i].title, sizeof pending[i].title, "%s", title);
    snprintf(pending[i].message, sizeof pending[i].message, "%s", message);
    pending[i].due = time(NULL) + sec_delay;
    printf("uNotifier: %s \"%s\" \"%s\" in %d s\n", appId, title, message, sec_delay);
    fflush(stdout);
}

void u_cancel_notification(const char *appId)
{
    int i = find(appId);
    if (i >= 0)
        drop(i);
}

/* malloc'd, so the .NET runtime can free it after marshalling. */
char *u_check_so(void)
{
    return strdup("uNotifier");
}

/* Delivers the notifications that have come due, then answers the seconds since the last delivery. */
int u_get_message_time(void)
{
    time_t now = time(NULL);
    for (int i = pending_count - 1; i >= 0; i--)
    {
        if (pending[i].due <= now)
        {
            if (pending[i].due > last_delivered)
                last_delivered = pending[i].due;
            drop(i);
        }
    }
    if (last_delivered == 0)
        return INT_MAX;
    return (int)(now - last_delivered);
}
