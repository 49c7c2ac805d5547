/*
 * Stand-in for Windows' shell32.dll SHFileOperationW (UTF-16 file lists ending
 * in a double NUL), delete only (FO_DELETE). With FOF_ALLOWUNDO each file goes to the desktop's trash
 * (freedesktop.org Trash: $XDG_DATA_HOME/Trash or ~/.local/share/Trash,
 * files/ and info/NAME.trashinfo), as Windows puts it in the recycle bin;
 * without it the file is removed. Returns 0 when every file was handled.
 */
#include <iconv.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define FO_DELETE 3
#define FOF_ALLOWUNDO 0x40

typedef struct {
    void *hwnd;
    uint32_t func;
    const uint16_t *from;
    const uint16_t *to;
    uint16_t flags;
    int32_t aborted;
    void *mappings;
    const uint16_t *title;
} ShFileOpStruct;

static void make_dirs(char *path)
{
    char *p;
    for (p = strchr(path + 1, '/'); p != NULL; p = strchr(p + 1, '/')) {
        *p = '\0';
        mkdir(path, 0700);
        *p = '/';
    }
    mkdir(path, 0700);
}

static int trash(const char *path)
{
    char dir[PATH_MAX], files[PATH_MAX], info[PATH_MAX], target[PATH_MAX], full[PATH_MAX];
    const char *data = getenv("XDG_DATA_HOME"), *base = strrchr(path, '/');
    FILE *f;
    char stamp[32];
    time_t now = time(NULL);
    int n;

    if (realpath(path, full) == NULL)
        return -1;
    if (data != NULL && *data != '\0')
        snprintf(dir, sizeof dir, "%s/Trash", data);
    else
        snprintf(dir, sizeof dir, "%s/.local/share/Trash", getenv("HOME"));
    snprintf(files, sizeof files, "%s/files", dir);
    snprintf(info, sizeof info, "%s/info", dir);
    make_dirs(files);
    make_dirs(info);
    base = base != NULL ? base + 1 : path;
    for (n = 0;; n++) {
        if (n == 0)
            snprintf(target, sizeof target, "%s/%s.trashinfo", info, base);
        else
            snprintf(target, sizeof target, "%s/%s.%d.trashinfo", info, base, n);
        if (access(target, F_OK) != 0)
            break;
    }
    f = fopen(target, "w");
    if (f == NULL)
        return -1;
    strftime(stamp, sizeof stamp, "%Y-%m-%dT%H:%M:%S", localtime(&now));
    fprintf(f, "[Trash Info]\nPath=%s\nDeletionDate=%s\n", full, stamp);
    fclose(f);
    if (n == 0)
        snprintf(target, sizeof target, "%s/%s", files, base);
    else
        snprintf(target, sizeof target, "%s/%s.%d", files, base, n);
    return rename(full, target);
}

int SHFileOperationW(ShFileOpStruct *op)
{
    const uint16_t *p;
    char path[PATH_MAX], *in, *out;
    size_t n, left, room;
    iconv_t utf8;
    int result = 0;

    if (op->func != FO_DELETE)
        return 1;
    utf8 = iconv_open("UTF-8", "UTF-16LE");
    for (p = op->from; *p != 0; p += n + 1) {
        for (n = 0; p[n] != 0; n++)
            ;
        in = (char *)p, left = n * 2, out = path, room = sizeof path - 1;
        if (iconv(utf8, &in, &left, &out, &room) == (size_t)-1)
            out = path;
        *out = '\0';
        if (out == path || ((op->flags & FOF_ALLOWUNDO) ? trash(path) != 0 : unlink(path) != 0))
            result = 2;
    }
    iconv_close(utf8);
    return result;
}
