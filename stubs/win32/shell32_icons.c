/*
 * Stand-in for the icon functions of Windows' shell32.dll (SHGetFileInfo,
 * ExtractIconEx) and for user32.dll's DestroyIcon, which Mono does not have.
 * Every file type and icon file gives blank (transparent) placeholder icons,
 * 16x16 small and 32x32 large. An icon handle is what Mono's Icon.FromHandle
 * takes on Linux: a libgdiplus bitmap; DestroyIcon frees it.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>

#define SHGFI_ICON 0x100
#define SHGFI_SMALLICON 0x1
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A
#define ICONS_PER_FILE 1000

typedef struct { uint32_t version; void *callback; int suppress_thread; int suppress_codecs; } GdiplusStartupInput;
typedef struct { void *icon; int index; uint32_t attributes; } ShellFileInfo;

static void *gdiplus(const char *name)
{
    static void *lib;
    if (lib == NULL)
        lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so", RTLD_LAZY);
    return lib == NULL ? NULL : dlsym(lib, name);
}

static void *blank_icon(int size)
{
    int (*create)(int, int, int, int, void *, void **) = (int (*)(int, int, int, int, void *, void **))gdiplus("GdipCreateBitmapFromScan0");
    int (*startup)(uintptr_t *, const GdiplusStartupInput *, void *) = (int (*)(uintptr_t *, const GdiplusStartupInput *, void *))gdiplus("GdiplusStartup");
    void *bitmap = NULL;
    if (create == NULL)
        return NULL;
    if (create(size, size, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) == 18 && startup != NULL)
    {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        uintptr_t token;
        startup(&token, &input, NULL);
        create(size, size, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap);
    }
    return bitmap;
}

uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, ShellFileInfo *info, unsigned int size, unsigned int flags)
{
    (void)path; (void)attributes; (void)size;
    if (info == NULL)
        return 0;
    info->icon = NULL;
    info->index = 0;
    if (flags & SHGFI_ICON)
    {
        info->icon = blank_icon((flags & SHGFI_SMALLICON) ? 16 : 32);
        if (info->icon == NULL)
            return 0;
    }
    return 1;
}

unsigned int ExtractIconEx(const char *file, int index, void **large, void **small, unsigned int count)
{
    unsigned int i;
    (void)file;
    if (index == -1)
        return ICONS_PER_FILE;
    if (index < 0 || index >= ICONS_PER_FILE)
        return 0;
    for (i = 0; i < count && index + i < ICONS_PER_FILE; i++)
    {
        if (large != NULL)
            large[i] = blank_icon(32);
        if (small != NULL)
            small[i] = blank_icon(16);
    }
    return i;
}

int DestroyIcon(void *icon)
{
    int (*dispose)(void *) = (int (*)(void *))gdiplus("GdipDisposeImage");
    return icon != NULL && dispose != NULL && dispose(icon) == 0;
}
