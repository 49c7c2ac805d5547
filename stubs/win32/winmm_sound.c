/*
 * Stand-in for PlaySound of Windows' winmm.dll (the sound device), which Mono
 * does not have. Each sound asked for is recorded as one line (the file name,
 * or "<memory>" for a sound held in memory) in the log file named by the
 * environment variable WINMM_SOUND_LOG; nothing is played.
 */
#include <stdio.h>
#include <stdlib.h>

#define SND_MEMORY 0x0004

int PlaySound(const char *sound, void *module, int flags)
{
    const char *path = getenv("WINMM_SOUND_LOG");
    FILE *log;
    (void)module;
    if (path == NULL || *path == 0)
        return 1;
    log = fopen(path, "a");
    if (log == NULL)
        return 0;
    fprintf(log, "%s\n", (flags & SND_MEMORY) || sound == NULL ? "<memory>" : sound);
    fclose(log);
    return 1;
}
