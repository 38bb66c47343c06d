/*
 * Stand-in for the two Windows profile functions that IniFile calls through kernel32, for runs on
 * Linux (built into libkernel32.so beside the test assemblies): GetPrivateProfileString and
 * WritePrivateProfileString. They read and write real ini files as Windows does: sections and
 * keys matched without regard to case, the default given back when the key is missing, the value
 * cut to the buffer size and the length copied returned, a write that replaces the key in place
 * or adds it (creating the section and the file), and a null value that removes the key.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Where a key stands in the text of an ini file. */
typedef struct {
    int section_found;
    const char *insert_at;    /* after the section's last line with text, where a new key goes */
    const char *key_line;     /* start of the key's line; NULL when the key is missing */
    const char *key_line_end; /* after the key's line and its line break */
    const char *value;
    const char *value_end;
} entry_t;

/* Reads the whole file, NUL-terminated; NULL with *len 0 when it cannot be opened. */
static char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    char *data;
    long size;

    *len = 0;
    if (f == NULL)
        return NULL;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    data = malloc(size + 1);
    *len = fread(data, 1, size, f);
    data[*len] = '\0';
    fclose(f);
    return data;
}

static void trim(const char **start, const char **end)
{
    while (*start < *end && isspace((unsigned char)**start))
        (*start)++;
    while (*end > *start && isspace((unsigned char)(*end)[-1]))
        (*end)--;
}

static int same_name(const char *start, const char *end, const char *name)
{
    size_t n = end - start;
    return strlen(name) == n && strncasecmp(start, name, n) == 0;
}

static entry_t find_entry(const char *data, size_t len, const char *section, const char *key)
{
    entry_t e = {0};
    const char *p = data, *end = data + len;
    int in_section = 0;

    while (p < end) {
        const char *eol = memchr(p, '\n', end - p);
        const char *next = eol ? eol + 1 : end;
        const char *s = p, *t = eol ? eol : end;

        trim(&s, &t);
        if (s < t && *s == '[') {
            const char *close = memchr(s, ']', t - s);
            const char *name = s + 1, *name_end = close ? close : t;

            trim(&name, &name_end);
            in_section = !e.section_found && same_name(name, name_end, section);
            if (in_section) {
                e.section_found = 1;
                e.insert_at = next;
            }
        } else if (in_section && s < t) {
            const char *eq = memchr(s, '=', t - s);

            e.insert_at = next;
            if (eq != NULL && e.key_line == NULL) {
                const char *k = s, *k_end = eq;

                trim(&k, &k_end);
                if (same_name(k, k_end, key)) {
                    e.key_line = p;
                    e.key_line_end = next;
                    e.value = eq + 1;
                    e.value_end = t;
                    trim(&e.value, &e.value_end);
                }
            }
        }
        p = next;
    }
    return e;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *path)
{
    size_t len, n;
    char *data = read_file(path, &len);
    entry_t e = find_entry(data ? data : "", len, section, key);
    const char *value = e.key_line ? e.value : (def ? def : "");

    if (size <= 0) {
        free(data);
        return 0;
    }
    n = e.key_line ? (size_t)(e.value_end - e.value) : strlen(value);
    if (n > (size_t)size - 1) {
        n = size - 1;
        /* The cut keeps whole UTF-8 characters. */
        while (n > 0 && ((unsigned char)value[n] & 0xC0) == 0x80)
            n--;
    }
    memcpy(buffer, value, n);
    buffer[n] = '\0';
    free(data);
    return (int)n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *path)
{
    size_t len;
    char *data = read_file(path, &len);
    const char *text = data ? data : "";
    entry_t e = find_entry(text, len, section, key);
    const char *rest;
    FILE *f;

    if (e.key_line == NULL && value == NULL) {
        free(data);
        return 1;
    }
    f = fopen(path, "wb");
    if (f == NULL) {
        free(data);
        return 0;
    }
    if (e.key_line != NULL) {
        fwrite(text, 1, e.key_line - text, f);
        if (value != NULL)
            fprintf(f, "%s=%s\n", key, value);
        rest = e.key_line_end;
    } else {
        rest = e.section_found ? e.insert_at : text + len;
        fwrite(text, 1, rest - text, f);
        if (rest > text && rest[-1] != '\n')
            fputc('\n', f);
        if (!e.section_found)
            fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, value);
    }
    fwrite(rest, 1, text + len - rest, f);
    fclose(f);
    free(data);
    return 1;
}
