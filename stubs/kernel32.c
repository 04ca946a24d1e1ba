/*
 * Stand-in for the two Windows KERNEL32 INI functions that IniFileHandler imports and RSx.Load
 * calls: GetPrivateProfileStringA (null section: list the sections) and GetPrivateProfileIntA.
 * Mono maps kernel32.dll to the process itself, so this library is given in LD_PRELOAD.
 * The file's bytes are read as they are; section and key names match without regard to case.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* The name of a "[name]" line, or NULL for any other line. */
static char *section_name(char *line)
{
    char *s = trim(line), *close;
    if (*s != '[' || (close = strchr(s, ']')) == NULL)
        return NULL;
    *close = '\0';
    return s + 1;
}

unsigned int GetPrivateProfileStringA(const char *app, const char *key, const char *def,
                                      char *buf, unsigned int size, const char *file)
{
    char line[1024], *name;
    unsigned int n = 0;
    int truncated = 0;
    FILE *f;

    if (size == 0)
        return 0;
    buf[0] = '\0';
    if (app != NULL || size < 2 || (f = fopen(file, "rb")) == NULL)
        return 0;
    while (!truncated && fgets(line, sizeof line, f)) {
        long len, room = (long)size - 2 - n; /* keeps a byte for this NUL and the list's NUL */
        if ((name = section_name(line)) == NULL)
            continue;
        len = strlen(name);
        if (len > room) {
            len = room < 0 ? 0 : room;
            truncated = 1;
        }
        memcpy(buf + n, name, len);
        n += len;
        if (!truncated)
            buf[n++] = '\0';
    }
    fclose(f);
    if (truncated) {
        buf[size - 2] = buf[size - 1] = '\0';
        return size - 2;
    }
    buf[n] = '\0';
    return n;
}

unsigned int GetPrivateProfileIntA(const char *app, const char *key, int def, const char *file)
{
    char line[1024], *name, *eq;
    unsigned int value = def;
    int inside = 0;
    FILE *f = fopen(file, "rb");

    if (f == NULL)
        return def;
    while (fgets(line, sizeof line, f)) {
        if ((name = section_name(line)) != NULL)
            inside = strcasecmp(name, app) == 0;
        else if (inside && (eq = strchr(line, '=')) != NULL) {
            *eq = '\0';
            if (strcasecmp(trim(line), key) == 0) {
                value = strtol(eq + 1, NULL, 10);
                break;
            }
        }
    }
    fclose(f);
    return value;
}
