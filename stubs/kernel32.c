/*
 * Stand-in for the parts of the Windows kernel32 DLL that the core library calls under Mono:
 * the INI file ("private profile") API and GetShortPathName. Built into libkernel32.so by
 * Native.targets. Sections and keys match without regard to case; a missing file, section or key
 * gives the default; a write creates what is missing and replaces an existing value; a NULL
 * section or key lists the names, each ended by a NUL, with a NUL after the last.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 4096

typedef struct {
    char *lines[MAX_LINES];
    int count;
} ini_t;

/* Windows paths use backslashes: they are read as slashes. */
static const char *unix_path(const char *file, char *path, size_t size)
{
    snprintf(path, size, "%s", file);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    return path;
}

static void ini_load(ini_t *ini, const char *file)
{
    char buffer[8192], path[4096];
    FILE *f = fopen(unix_path(file, path, sizeof path), "r");
    ini->count = 0;
    if (!f)
        return;
    while (ini->count < MAX_LINES && fgets(buffer, sizeof buffer, f)) {
        buffer[strcspn(buffer, "\r\n")] = 0;
        ini->lines[ini->count++] = strdup(buffer);
    }
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* Copies the section name of a "[name]" line into name; returns 0 for other lines. */
static int section_of(const char *line, char *name, size_t size)
{
    char copy[8192], *s, *close;
    strncpy(copy, line, sizeof copy - 1);
    copy[sizeof copy - 1] = 0;
    s = trim(copy);
    if (*s != '[' || !(close = strchr(s, ']')))
        return 0;
    *close = 0;
    snprintf(name, size, "%s", trim(s + 1));
    return 1;
}

/* Splits a "key=value" line; returns 0 for lines without '='. */
static int key_of(const char *line, char *key, size_t ksize, char *value, size_t vsize)
{
    char copy[8192], *eq;
    strncpy(copy, line, sizeof copy - 1);
    copy[sizeof copy - 1] = 0;
    if (copy[0] == ';' || !(eq = strchr(copy, '=')))
        return 0;
    *eq = 0;
    snprintf(key, ksize, "%s", trim(copy));
    snprintf(value, vsize, "%s", trim(eq + 1));
    return 1;
}

/* Index of the "[section]" line, or -1. */
static int find_section(ini_t *ini, const char *section)
{
    char name[8192];
    for (int i = 0; i < ini->count; i++)
        if (section_of(ini->lines[i], name, sizeof name) && strcasecmp(name, section) == 0)
            return i;
    return -1;
}

/* Index of the key's line in the section starting at start, or -1; *end gets the section's end. */
static int find_key(ini_t *ini, int start, const char *key, int *end)
{
    char name[8192], k[8192], v[8192];
    int i;
    for (i = start + 1; i < ini->count && !section_of(ini->lines[i], name, sizeof name); i++)
        if (key && key_of(ini->lines[i], k, sizeof k, v, sizeof v) && strcasecmp(k, key) == 0)
            return i;
    *end = i;
    return -1;
}

/* Appends text and its NUL to a name list, as far as the buffer holds. */
static void append_name(char *buffer, int size, int *used, const char *text)
{
    int length = strlen(text);
    if (*used + length + 2 > size)
        length = size - *used - 2;
    if (length < 0)
        return;
    memcpy(buffer + *used, text, length);
    *used += length;
    buffer[(*used)++] = 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *file)
{
    ini_t ini;
    char name[8192], k[8192], v[8192];
    int used = 0, start, end, found;
    const char *result = def ? def : "";

    if (size <= 0)
        return 0;
    ini_load(&ini, file);
    if (!section || !key) {
        start = section ? find_section(&ini, section) : -1;
        for (int i = section ? start + 1 : 0; i < ini.count && (!section || start >= 0); i++) {
            int is_section = section_of(ini.lines[i], name, sizeof name);
            if (section && is_section)
                break;
            if (!section && is_section)
                append_name(buffer, size, &used, name);
            else if (section && key_of(ini.lines[i], k, sizeof k, v, sizeof v))
                append_name(buffer, size, &used, k);
        }
        ini_free(&ini);
        buffer[used < size ? used : size - 1] = 0;
        return used > 0 ? used - 1 : 0;
    }
    start = find_section(&ini, section);
    found = start >= 0 ? find_key(&ini, start, key, &end) : -1;
    if (found >= 0) {
        key_of(ini.lines[found], k, sizeof k, v, sizeof v);
        result = v;
    }
    snprintf(buffer, size, "%s", result);
    ini_free(&ini);
    return strlen(buffer);
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    ini_t ini;
    char line[8192], name[8192], path[4096];
    int start, end, found, i;
    FILE *f;

    if (!section)
        return 0;
    ini_load(&ini, file);
    start = find_section(&ini, section);
    if (start < 0 && key && value && ini.count + 2 <= MAX_LINES) {
        snprintf(line, sizeof line, "[%s]", section);
        start = ini.count;
        ini.lines[ini.count++] = strdup(line);
    }
    if (start >= 0) {
        found = find_key(&ini, start, key, &end);
        if (!key) {
            /* A NULL key removes the whole section. */
            for (i = start; i < end; i++)
                free(ini.lines[i]);
            memmove(ini.lines + start, ini.lines + end, (ini.count - end) * sizeof(char *));
            ini.count -= end - start;
        } else if (!value) {
            /* A NULL value removes the key. */
            if (found >= 0) {
                free(ini.lines[found]);
                memmove(ini.lines + found, ini.lines + found + 1, (ini.count - found - 1) * sizeof(char *));
                ini.count--;
            }
        } else {
            snprintf(line, sizeof line, "%s=%s", key, value);
            if (found >= 0) {
                /* An existing key keeps its spelling. */
                key_of(ini.lines[found], name, sizeof name, line, sizeof line);
                snprintf(line, sizeof line, "%s=%s", name, value);
                free(ini.lines[found]);
                ini.lines[found] = strdup(line);
            } else if (ini.count < MAX_LINES) {
                memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof(char *));
                ini.lines[end] = strdup(line);
                ini.count++;
            }
        }
    }
    f = fopen(unix_path(file, path, sizeof path), "w");
    if (f) {
        for (i = 0; i < ini.count; i++)
            fprintf(f, "%s\r\n", ini.lines[i]);
        fclose(f);
    }
    ini_free(&ini);
    return f != NULL;
}

/* Linux has no short names: the path comes back unchanged, cut to the buffer. */
int GetShortPathName(const char *path, char *buffer, int size)
{
    if (size > 0)
        snprintf(buffer, size, "%s", path);
    return strlen(path);
}
