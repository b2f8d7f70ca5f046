/*
 * Stand-in for the Windows kernel32 API, so that the program runs under Mono on Linux: only the
 * INI-file calls that it makes, GetPrivateProfileString and WritePrivateProfileString, with the
 * behaviour that Windows gives them. Text is passed through as bytes (the program writes UTF-8).
 * Section and key names are matched without regard to case, and a '\' in the path is taken as '/'.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef struct { const char *s; size_t n; } span;

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *read_file(const char *path, size_t *len)
{
    char *p = unix_path(path), *buf = NULL;
    FILE *f = fopen(p, "rb");
    free(p);
    *len = 0;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    *len = fread(buf, 1, n, f);
    buf[*len] = 0;
    fclose(f);
    return buf;
}

static span trim(const char *s, size_t n)
{
    while (n && isspace((unsigned char)*s)) { s++; n--; }
    while (n && isspace((unsigned char)s[n - 1])) n--;
    span r = { s, n };
    return r;
}

static int same(span a, const char *b)
{
    return b && strlen(b) == a.n && strncasecmp(a.s, b, a.n) == 0;
}

/* Splits the text into lines (without their line ends); returns the count. */
static int split(char *text, size_t len, span **lines)
{
    int count = 0, cap = 16;
    size_t i = 0;
    *lines = malloc(cap * sizeof(span));
    while (text && i < len) {
        size_t start = i;
        while (i < len && text[i] != '\n') i++;
        size_t end = i;
        if (end > start && text[end - 1] == '\r') end--;
        if (count == cap) *lines = realloc(*lines, (cap *= 2) * sizeof(span));
        (*lines)[count].s = text + start;
        (*lines)[count++].n = end - start;
        i++;
    }
    return count;
}

/* The name of a "[section]" line, or a span with s == NULL for any other line. */
static span section_of(span line)
{
    span t = trim(line.s, line.n), none = { NULL, 0 };
    if (t.n < 2 || t.s[0] != '[') return none;
    const char *close = memchr(t.s, ']', t.n);
    return close ? trim(t.s + 1, close - t.s - 1) : none;
}

/* The key of a "key=value" line; value receives the rest. */
static span key_of(span line, span *value)
{
    const char *eq = memchr(line.s, '=', line.n);
    span none = { NULL, 0 };
    if (!eq) return none;
    *value = trim(eq + 1, line.s + line.n - eq - 1);
    return trim(line.s, eq - line.s);
}

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                     char *ret, unsigned int size, const char *path)
{
    size_t len;
    char *text = read_file(path, &len);
    span *lines, found = { def ? def : "", def ? strlen(def) : 0 };
    int n = split(text, len, &lines), in = 0;
    for (int i = 0; i < n; i++) {
        span sec = section_of(lines[i]), value;
        if (sec.s) { in = same(sec, section); continue; }
        if (in && same(key_of(lines[i], &value), key)) { found = value; break; }
    }
    if (found.n >= 2 && (found.s[0] == '"' || found.s[0] == '\'') && found.s[found.n - 1] == found.s[0]) {
        found.s++;
        found.n -= 2;
    }
    unsigned int copied = 0;
    if (size > 0) {
        copied = found.n < size - 1 ? (unsigned int)found.n : size - 1;
        memcpy(ret, found.s, copied);
        ret[copied] = 0;
    }
    free(lines);
    free(text);
    return copied;
}

/* A null key deletes the whole section, a null value deletes the key; the file and the section
 * are created as needed. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section) return 0;
    size_t len;
    char *text = read_file(path, &len);
    span *lines, v;
    int n = split(text, len, &lines), s = -1, e = n, k = -1, last = -1;
    for (int i = 0; i < n; i++) {
        span sec = section_of(lines[i]);
        if (s >= 0 && sec.s) { e = i; break; }
        if (s < 0 && sec.s && same(sec, section)) last = s = i;
        else if (s >= 0 && key && k < 0 && same(key_of(lines[i], &v), key)) k = i;
        else if (s >= 0 && trim(lines[i].s, lines[i].n).n) last = i;
    }
    char *p = unix_path(path);
    FILE *f = fopen(p, "wb");
    free(p);
    if (f) {
        for (int i = 0; i < n; i++) {
            if (!key && s >= 0 && i >= s && i < e) continue;
            if (i == k) {
                if (value) fprintf(f, "%s=%s\r\n", key, value);
                continue;
            }
            fprintf(f, "%.*s\r\n", (int)lines[i].n, lines[i].s);
            if (i == last && k < 0 && key && value) fprintf(f, "%s=%s\r\n", key, value);
        }
        if (s < 0 && key && value) fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
        fclose(f);
    }
    free(lines);
    free(text);
    return f != NULL;
}
