/*
 * Stand-in for the window functions of Windows' user32.dll (EnumWindows,
 * EnumChildWindows, IsWindow, GetWindowText, GetClassName, SendMessage with
 * WM_GETTEXT), which Mono does not have: the Windows desktop. The desktop's
 * windows are read from the text file named by the environment variable
 * USER32_DESKTOP, one window a line, tab-separated: handle, parent handle
 * (0 for a top-level window), class name, window text. Lines starting with
 * '#' are skipped. Strings are UTF-8 (what Mono passes for Ansi and Auto).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_GETTEXT 0x000D
#define MAX_WINDOWS 256

typedef struct { intptr_t handle; intptr_t parent; char cls[256]; char text[1024]; } Window;
typedef int (*EnumProc)(intptr_t hwnd, int lparam);

static int load(Window *list)
{
    const char *path = getenv("USER32_DESKTOP");
    char line[1600];
    int n = 0;
    FILE *f;
    if (path == NULL || (f = fopen(path, "r")) == NULL)
        return 0;
    while (n < MAX_WINDOWS && fgets(line, sizeof line, f) != NULL) {
        char *field[4];
        int i;
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || line[0] == 0)
            continue;
        field[0] = line;
        for (i = 1; i < 4; i++) {
            char *tab = field[i - 1] == NULL ? NULL : strchr(field[i - 1], '\t');
            if (tab != NULL)
                *tab++ = 0;
            field[i] = tab;
        }
        list[n].handle = (intptr_t)strtoll(field[0], NULL, 0);
        list[n].parent = field[1] == NULL ? 0 : (intptr_t)strtoll(field[1], NULL, 0);
        snprintf(list[n].cls, sizeof list[n].cls, "%s", field[2] == NULL ? "" : field[2]);
        snprintf(list[n].text, sizeof list[n].text, "%s", field[3] == NULL ? "" : field[3]);
        n++;
    }
    fclose(f);
    return n;
}

static Window *find(Window *list, int n, intptr_t hwnd)
{
    int i;
    for (i = 0; i < n; i++)
        if (list[i].handle == hwnd)
            return &list[i];
    return NULL;
}

/* copies at most size-1 bytes, not cutting a UTF-8 character; returns the length */
static int copy(char *buffer, int size, const char *s)
{
    int len = (int)strlen(s);
    if (buffer == NULL || size <= 0)
        return 0;
    if (len > size - 1) {
        len = size - 1;
        while (len > 0 && ((unsigned char)s[len] & 0xC0) == 0x80)
            len--;
    }
    memcpy(buffer, s, len);
    buffer[len] = 0;
    return len;
}

static int descendant(Window *list, int n, intptr_t hwnd, intptr_t ancestor)
{
    Window *w = find(list, n, hwnd);
    int depth = 0;
    while (w != NULL && w->parent != 0 && depth++ < n) {
        if (w->parent == ancestor)
            return 1;
        w = find(list, n, w->parent);
    }
    return 0;
}

int EnumWindows(EnumProc proc, intptr_t lparam)
{
    static Window list[MAX_WINDOWS];
    int n = load(list), i;
    for (i = 0; i < n; i++)
        if (list[i].parent == 0 && !proc(list[i].handle, (int)lparam))
            break;
    return 1;
}

int EnumChildWindows(intptr_t parent, EnumProc proc, intptr_t lparam)
{
    static Window list[MAX_WINDOWS];
    int n = load(list), i;
    for (i = 0; i < n; i++)
        if (descendant(list, n, list[i].handle, parent) && !proc(list[i].handle, (int)lparam))
            break;
    return 1;
}

int IsWindow(intptr_t hwnd)
{
    static Window list[MAX_WINDOWS];
    int n = load(list);
    return hwnd != 0 && find(list, n, hwnd) != NULL;
}

int GetWindowText(intptr_t hwnd, char *buffer, int size)
{
    static Window list[MAX_WINDOWS];
    Window *w = find(list, load(list), hwnd);
    return copy(buffer, size, w == NULL ? "" : w->text);
}

int GetClassName(intptr_t hwnd, char *buffer, int size)
{
    static Window list[MAX_WINDOWS];
    Window *w = find(list, load(list), hwnd);
    return copy(buffer, size, w == NULL ? "" : w->cls);
}

intptr_t SendMessage(intptr_t hwnd, unsigned int msg, int wparam, char *lparam)
{
    static Window list[MAX_WINDOWS];
    Window *w;
    if (msg != WM_GETTEXT)
        return 0;
    w = find(list, load(list), hwnd);
    return copy(lparam, wparam, w == NULL ? "" : w->text);
}
