/*
 * Stand-in for the INI functions of Windows' kernel32.dll
 * (GetPrivateProfileString, GetPrivateProfileSection, WritePrivateProfileString,
 * WritePrivateProfileSection), which Mono does not have. It reads and writes real
 * INI files with the Win32 rules: section and key names are case-insensitive,
 * values are trimmed, a missing key gives the default, a NULL key deletes the
 * section and a NULL value deletes the key. Strings come in as Mono passes ANSI
 * strings (UTF-8) and are stored so; the section listing hands its bytes out as
 * CP932, the code page the callers decode it with.
 */
#include <ctype.h>
#include <iconv.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* one call at a time, as Windows serializes profile access */
static pthread_mutex_t ini_lock = PTHREAD_MUTEX_INITIALIZER;

typedef struct { char *key; char *value; } entry;
typedef struct { char *name; entry *items; int count; } section;
typedef struct { section *sections; int count; } inifile;

static char *dup_range(const char *s, size_t n)
{
    char *r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

static char *trim(const char *s, size_t n)
{
    while (n > 0 && isspace((unsigned char)*s)) { s++; n--; }
    while (n > 0 && isspace((unsigned char)s[n - 1])) n--;
    return dup_range(s, n);
}

static section *add_section(inifile *f, const char *name)
{
    f->sections = realloc(f->sections, sizeof(section) * (f->count + 1));
    section *s = &f->sections[f->count++];
    s->name = strdup(name);
    s->items = NULL;
    s->count = 0;
    return s;
}

static void add_entry(section *s, char *key, char *value)
{
    s->items = realloc(s->items, sizeof(entry) * (s->count + 1));
    s->items[s->count].key = key;
    s->items[s->count].value = value;
    s->count++;
}

static void load(inifile *f, const char *path)
{
    f->sections = NULL;
    f->count = 0;
    FILE *fp = fopen(path, "rb");
    if (!fp) return;
    section *cur = NULL;
    char *line = NULL;
    size_t cap = 0;
    ssize_t len;
    while ((len = getline(&line, &cap, fp)) >= 0) {
        while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = 0;
        char *t = trim(line, len);
        if (t[0] == '[') {
            char *end = strchr(t, ']');
            char *name = trim(t + 1, end ? (size_t)(end - t - 1) : strlen(t + 1));
            cur = add_section(f, name);
            free(name);
        } else if (cur && t[0] && t[0] != ';') {
            char *eq = strchr(t, '=');
            if (eq) add_entry(cur, trim(t, eq - t), trim(eq + 1, strlen(eq + 1)));
            else add_entry(cur, strdup(t), NULL);
        }
        free(t);
    }
    free(line);
    fclose(fp);
}

static int save(inifile *f, const char *path)
{
    FILE *fp = fopen(path, "wb");
    if (!fp) return 0;
    for (int i = 0; i < f->count; i++) {
        section *s = &f->sections[i];
        fprintf(fp, "[%s]\r\n", s->name);
        for (int j = 0; j < s->count; j++) {
            if (s->items[j].value) fprintf(fp, "%s=%s\r\n", s->items[j].key, s->items[j].value);
            else fprintf(fp, "%s\r\n", s->items[j].key);
        }
    }
    fclose(fp);
    return 1;
}

static void release(inifile *f)
{
    for (int i = 0; i < f->count; i++) {
        section *s = &f->sections[i];
        for (int j = 0; j < s->count; j++) { free(s->items[j].key); free(s->items[j].value); }
        free(s->items);
        free(s->name);
    }
    free(f->sections);
}

static section *find_section(inifile *f, const char *name)
{
    for (int i = 0; i < f->count; i++)
        if (strcasecmp(f->sections[i].name, name) == 0) return &f->sections[i];
    return NULL;
}

static entry *find_entry(section *s, const char *key)
{
    for (int j = 0; s && j < s->count; j++)
        if (strcasecmp(s->items[j].key, key) == 0) return &s->items[j];
    return NULL;
}

static void remove_section(inifile *f, section *s)
{
    for (int j = 0; j < s->count; j++) { free(s->items[j].key); free(s->items[j].value); }
    free(s->items);
    free(s->name);
    int i = s - f->sections;
    memmove(s, s + 1, sizeof(section) * (f->count - i - 1));
    f->count--;
}

/* Copies a list of NUL-terminated strings into out, ending with a double NUL. */
static int copy_list(const char *list, size_t len, char *out, int size)
{
    if (size < 2) { if (size == 1) out[0] = 0; return 0; }
    if (len + 1 > (size_t)size) {
        len = size - 2;
        memcpy(out, list, len);
        out[len] = 0;
        out[len + 1] = 0;
        return size - 2;
    }
    memcpy(out, list, len);
    out[len] = 0;
    if (len == 0) out[1] = 0;
    return len ? (int)len - 1 : 0;
}

static void append(char **buf, size_t *len, const char *s, int with_nul)
{
    size_t n = strlen(s);
    *buf = realloc(*buf, *len + n + 2);
    memcpy(*buf + *len, s, n);
    *len += n;
    if (with_nul) (*buf)[(*len)++] = 0;
}

static int GetPrivateProfileString_locked(const char *app, const char *key, const char *def,
                            char *out, int size, const char *path)
{
    inifile f;
    load(&f, path);
    char *list = NULL;
    size_t len = 0;
    int result;
    if (!app || !key) {
        section *s = app ? find_section(&f, app) : NULL;
        if (!app) for (int i = 0; i < f.count; i++) append(&list, &len, f.sections[i].name, 1);
        else for (int j = 0; s && j < s->count; j++) append(&list, &len, s->items[j].key, 1);
        result = copy_list(list ? list : "", len, out, size);
    } else {
        entry *e = find_entry(find_section(&f, app), key);
        const char *v = e ? (e->value ? e->value : "") : (def ? def : "");
        char *t = trim(v, strlen(v));
        size_t n = strlen(t);
        if (n >= 2 && (t[0] == '"' || t[0] == '\'') && t[n - 1] == t[0]) { memmove(t, t + 1, n - 2); t[n - 2] = 0; n -= 2; }
        if (size <= 0) result = 0;
        else {
            if (n > (size_t)size - 1) n = size - 1;
            memcpy(out, t, n);
            out[n] = 0;
            result = n;
        }
        free(t);
    }
    free(list);
    release(&f);
    return result;
}

static int GetPrivateProfileSection_locked(const char *app, char *out, int size, const char *path)
{
    inifile f;
    load(&f, path);
    section *s = find_section(&f, app);
    char *list = NULL;
    size_t len = 0;
    for (int j = 0; s && j < s->count; j++) {
        append(&list, &len, s->items[j].key, !s->items[j].value);
        if (s->items[j].value) { append(&list, &len, "=", 0); append(&list, &len, s->items[j].value, 1); }
    }
    /* the callers decode the listing as CP932 */
    size_t outlen = len * 2 + 2;
    char *conv = malloc(outlen), *dst = conv, *src = list ? list : "";
    size_t inleft = len, outleft = outlen;
    iconv_t cd = iconv_open("CP932//TRANSLIT", "UTF-8");
    if (cd != (iconv_t)-1) {
        while (inleft > 0 && iconv(cd, &src, &inleft, &dst, &outleft) == (size_t)-1) {
            *dst++ = '?'; outleft--;
            src++; inleft--;
        }
        iconv_close(cd);
    } else {
        memcpy(conv, src, len);
        dst = conv + len;
    }
    int result = copy_list(conv, dst - conv, out, size);
    free(conv);
    free(list);
    release(&f);
    return result;
}

static int WritePrivateProfileString_locked(const char *app, const char *key, const char *value, const char *path)
{
    if (!app) return 0;
    inifile f;
    load(&f, path);
    section *s = find_section(&f, app);
    if (!key) {
        if (s) remove_section(&f, s);
    } else if (!value) {
        entry *e = find_entry(s, key);
        if (e) {
            free(e->key);
            free(e->value);
            memmove(e, e + 1, sizeof(entry) * (s->count - (e - s->items) - 1));
            s->count--;
        }
    } else {
        if (!s) s = add_section(&f, app);
        entry *e = find_entry(s, key);
        if (e) { free(e->value); e->value = strdup(value); }
        else add_entry(s, strdup(key), strdup(value));
    }
    int ok = save(&f, path);
    release(&f);
    return ok;
}

static int WritePrivateProfileSection_locked(const char *app, const char *lines, const char *path)
{
    if (!app) return 0;
    inifile f;
    load(&f, path);
    section *s = find_section(&f, app);
    if (!lines) {
        if (s) remove_section(&f, s);
    } else {
        if (s) {
            for (int j = 0; j < s->count; j++) { free(s->items[j].key); free(s->items[j].value); }
            s->count = 0;
        } else s = add_section(&f, app);
        for (const char *p = lines; *p; p += strlen(p) + 1) {
            const char *eq = strchr(p, '=');
            if (eq) add_entry(s, trim(p, eq - p), trim(eq + 1, strlen(eq + 1)));
            else add_entry(s, trim(p, strlen(p)), NULL);
        }
    }
    int ok = save(&f, path);
    release(&f);
    return ok;
}

int GetPrivateProfileString(const char *app, const char *key, const char *def,
                            char *out, int size, const char *path)
{
    pthread_mutex_lock(&ini_lock);
    int r = GetPrivateProfileString_locked(app, key, def, out, size, path);
    pthread_mutex_unlock(&ini_lock);
    return r;
}

int GetPrivateProfileSection(const char *app, char *out, int size, const char *path)
{
    pthread_mutex_lock(&ini_lock);
    int r = GetPrivateProfileSection_locked(app, out, size, path);
    pthread_mutex_unlock(&ini_lock);
    return r;
}

int WritePrivateProfileString(const char *app, const char *key, const char *value, const char *path)
{
    pthread_mutex_lock(&ini_lock);
    int r = WritePrivateProfileString_locked(app, key, value, path);
    pthread_mutex_unlock(&ini_lock);
    return r;
}

int WritePrivateProfileSection(const char *app, const char *lines, const char *path)
{
    pthread_mutex_lock(&ini_lock);
    int r = WritePrivateProfileSection_locked(app, lines, path);
    pthread_mutex_unlock(&ini_lock);
    return r;
}
