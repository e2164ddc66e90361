/* Stand-in for Windows' user32, built into libuser32.so beside the programs. Other programs'
 * windows exist only as listed in the USER32_WINDOWS environment variable, title=handle pairs
 * separated by ';' (e.g. "ACP2HID=4097;Alririo Video Chat=4098"): FindWindow finds those and
 * nothing else. Every call is written as one line to standard error. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    intptr_t dwData;
    int cbData;
    const char *lpData;
} COPYDATASTRUCT;

intptr_t FindWindow(intptr_t className, const char *title)
{
    const char *list = getenv("USER32_WINDOWS");
    intptr_t found = 0;
    size_t length = title ? strlen(title) : 0;
    while (title && list && *list) {
        const char *end = strchr(list, ';');
        const char *equals = strchr(list, '=');
        if (!end)
            end = list + strlen(list);
        if (equals && equals < end && (size_t)(equals - list) == length && strncmp(list, title, length) == 0) {
            found = (intptr_t)strtoll(equals + 1, NULL, 0);
            break;
        }
        list = *end ? end + 1 : end;
    }
    fprintf(stderr, "user32: FindWindow(\"%s\") = %ld\n", title ? title : "", (long)found);
    return found;
}

int SetForegroundWindow(intptr_t hwnd)
{
    fprintf(stderr, "user32: SetForegroundWindow(%ld)\n", (long)hwnd);
    return 1;
}

intptr_t PostMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
    fprintf(stderr, "user32: PostMessage(%ld, 0x%X, %d, %d)\n", (long)hwnd, msg, wParam, lParam);
    return hwnd != 0;
}

int SendMessage(intptr_t hwnd, int msg, intptr_t wParam, COPYDATASTRUCT *data)
{
    fprintf(stderr, "user32: SendMessage(%ld, 0x%X, %ld, dwData=%ld, lpData=\"%s\")\n", (long)hwnd, msg, (long)wParam,
            data ? (long)data->dwData : 0L, data && data->lpData ? data->lpData : "");
    return 0;
}

int IsIconic(intptr_t hwnd)
{
    fprintf(stderr, "user32: IsIconic(%ld) = 0\n", (long)hwnd);
    return 0;
}

int ShowWindowAsync(intptr_t hwnd, int command)
{
    fprintf(stderr, "user32: ShowWindowAsync(%ld, %d)\n", (long)hwnd, command);
    return 1;
}

int RegisterHotKey(intptr_t hwnd, int id, int modifiers, int key)
{
    fprintf(stderr, "user32: RegisterHotKey(%ld, %d, %d, 0x%X)\n", (long)hwnd, id, modifiers, key);
    return 1;
}

int UnregisterHotKey(intptr_t hwnd, int id)
{
    fprintf(stderr, "user32: UnregisterHotKey(%ld, %d)\n", (long)hwnd, id);
    return 1;
}
