/*
 * Stand-in for the two Windows profile functions that IniFile imports from kernel32, which Mono
 * lacks. Built with gcc into libkernel32.so beside Program.exe. Plain INI files: "[section]"
 * headers and "key=value" lines; names match ignoring case; every other line is kept as it is.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef struct { char **items; size_t count; } Lines;

/* Reads the file into lines, each without its line end; a missing file gives no lines. */
static Lines read_lines(const char *path)
{
    Lines lines = { NULL, 0 };
    FILE *file = fopen(path, "rb");
    if (!file)
        return lines;
    char *line = NULL;
    size_t capacity = 0;
    ssize_t length;
    while ((length = getline(&line, &capacity, file)) >= 0) {
        while (length > 0 && (line[length - 1] == '\n' || line[length - 1] == '\r'))
            line[--length] = '\0';
        lines.items = realloc(lines.items, (lines.count + 1) * sizeof(char *));
        lines.items[lines.count++] = strdup(line);
    }
    free(line);
    fclose(file);
    return lines;
}

static void free_lines(Lines *lines)
{
    for (size_t i = 0; i < lines->count; i++)
        free(lines->items[i]);
    free(lines->items);
}

/* Copies text without surrounding blanks into out (of size), as a C string. */
static void trimmed(const char *begin, const char *end, char *out, size_t size)
{
    while (begin < end && isspace((unsigned char)*begin))
        begin++;
    while (end > begin && isspace((unsigned char)end[-1]))
        end--;
    size_t length = (size_t)(end - begin) < size - 1 ? (size_t)(end - begin) : size - 1;
    memcpy(out, begin, length);
    out[length] = '\0';
}

/* The section a "[name]" line opens, into name; 0 when the line is no header. */
static int section_of(const char *line, char *name, size_t size)
{
    const char *open = line + strspn(line, " \t");
    const char *close = strchr(open, ']');
    if (*open != '[' || !close)
        return 0;
    trimmed(open + 1, close, name, size);
    return 1;
}

/* The key of a "key=value" line, into name; returns the '=' or NULL. */
static const char *key_of(const char *line, char *name, size_t size)
{
    const char *equals = strchr(line, '=');
    if (equals)
        trimmed(line, equals, name, size);
    return equals;
}

/* Finds the key's line in the section: sets *section_line (or -1), *key_line (or -1) and
 * *section_end (the line after the section's last non-blank line). */
static void find(const Lines *lines, const char *section, const char *key,
                 long *section_line, long *key_line, long *section_end)
{
    char name[4096];
    int inside = 0;
    *section_line = *key_line = *section_end = -1;
    for (size_t i = 0; i < lines->count; i++) {
        const char *line = lines->items[i];
        if (section_of(line, name, sizeof name)) {
            inside = *section_line < 0 && strcasecmp(name, section) == 0;
            if (inside)
                *section_line = *section_end = (long)i + 1;
            continue;
        }
        if (!inside)
            continue;
        if (line[strspn(line, " \t")] != '\0')
            *section_end = (long)i + 1;
        if (*key_line < 0 && key_of(line, name, sizeof name) && strcasecmp(name, key) == 0)
            *key_line = (long)i;
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *fallback,
                            char *buffer, int size, const char *path)
{
    Lines lines = read_lines(path);
    long section_line, key_line, section_end;
    char value[32768];
    find(&lines, section, key, &section_line, &key_line, &section_end);
    if (key_line >= 0) {
        const char *line = lines.items[key_line];
        char name[4096];
        const char *equals = key_of(line, name, sizeof name);
        trimmed(equals + 1, line + strlen(line), value, sizeof value);
    } else {
        snprintf(value, sizeof value, "%s", fallback ? fallback : "");
    }
    free_lines(&lines);
    if (size <= 0)
        return 0;
    int length = (int)strlen(value) < size - 1 ? (int)strlen(value) : size - 1;
    memcpy(buffer, value, (size_t)length);
    buffer[length] = '\0';
    return length;
}

int64_t WritePrivateProfileString(const char *section, const char *key, const char *value,
                                  const char *path)
{
    Lines lines = read_lines(path);
    long section_line, key_line, section_end;
    find(&lines, section, key, &section_line, &key_line, &section_end);
    FILE *file = fopen(path, "wb");
    if (!file) {
        free_lines(&lines);
        return 0;
    }
    for (size_t i = 0; i < lines.count; i++) {
        if ((long)i == key_line) {
            fprintf(file, "%s=%s\n", key, value ? value : "");
            continue;
        }
        if ((long)i == section_end && key_line < 0)
            fprintf(file, "%s=%s\n", key, value ? value : "");
        fprintf(file, "%s\n", lines.items[i]);
    }
    if (section_line < 0)
        fprintf(file, "[%s]\n", section);
    if (key_line < 0 && (section_line < 0 || section_end == (long)lines.count))
        fprintf(file, "%s=%s\n", key, value ? value : "");
    fclose(file);
    free_lines(&lines);
    return 1;
}
