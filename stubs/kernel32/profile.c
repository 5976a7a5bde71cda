/*
 * Stand-in for the two INI functions of Windows' kernel32 that cls/OperationIni.cs calls, for the
 * Linux tests only (on Windows the system's kernel32 is used). Built as libkernel32.so into the
 * test output folder, where DllImport("kernel32") finds it.
 *
 * GetPrivateProfileString: copies the value of key in [section] (names compared without case,
 * value trimmed), or def when the file, section or key is missing; returns the count copied.
 * WritePrivateProfileString: creates the file and the section when missing, replaces the value of
 * an existing key, or adds the key at the end of its section. Lines end with CR LF.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *read_file(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *buf;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    *len = (long)fread(buf, 1, *len, f);
    buf[*len] = '\0';
    fclose(f);
    return buf;
}

/* Bounds of the text in [start, end) without surrounding blanks. */
static void trim(const char **start, const char **end)
{
    while (*start < *end && isspace((unsigned char)**start))
        (*start)++;
    while (*end > *start && isspace((unsigned char)(*end)[-1]))
        (*end)--;
}

static int same(const char *start, const char *end, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(end - start) == n && strncasecmp(start, name, n) == 0;
}

/*
 * Walks the lines of text. Sets *sec_end to the end of the named section's last non-blank line
 * (NULL when the section is missing) and, when the key is found in it, *key_line and *key_end to
 * that line and *val and *val_end to its trimmed value.
 */
static void find(const char *text, const char *section, const char *key, const char **sec_end,
                 const char **key_line, const char **key_end, const char **val, const char **val_end)
{
    const char *line = text;
    int in_section = 0;
    *sec_end = *key_line = NULL;
    while (*line)
    {
        const char *eol = strchr(line, '\n');
        const char *next = eol ? eol + 1 : line + strlen(line);
        const char *s = line, *e = eol ? eol : next;
        trim(&s, &e);
        if (s < e && *s == '[')
        {
            const char *close = memchr(s, ']', e - s);
            const char *ns = s + 1, *ne = close ? close : e;
            trim(&ns, &ne);
            in_section = same(ns, ne, section);
            if (in_section)
                *sec_end = e;
        }
        else if (in_section && s < e)
        {
            const char *eq = memchr(s, '=', e - s);
            *sec_end = e;
            if (eq && !*key_line)
            {
                const char *ks = s, *ke = eq, *vs = eq + 1, *ve = e;
                trim(&ks, &ke);
                trim(&vs, &ve);
                if (same(ks, ke, key))
                {
                    *key_line = line;
                    *key_end = eol ? eol : next;
                    *val = vs;
                    *val_end = ve;
                }
            }
        }
        line = next;
    }
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret,
                            int size, const char *path)
{
    long len;
    char *text = read_file(path, &len);
    const char *from = def ? def : "", *to = from + strlen(from);
    const char *sec_end = NULL, *key_line = NULL, *key_end, *val, *val_end;
    int n;
    if (text)
    {
        find(text, section, key, &sec_end, &key_line, &key_end, &val, &val_end);
        if (key_line)
        {
            from = val;
            to = val_end;
        }
    }
    if (size <= 0)
        n = 0;
    else
    {
        n = (int)(to - from) < size - 1 ? (int)(to - from) : size - 1;
        memcpy(ret, from, n);
        ret[n] = '\0';
    }
    free(text);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    long len = 0;
    char *text = read_file(path, &len);
    const char *sec_end = NULL, *key_line = NULL, *key_end, *val, *val_end;
    const char *head, *tail;
    FILE *f;
    if (!text)
        text = calloc(1, 1);
    find(text, section, key, &sec_end, &key_line, &key_end, &val, &val_end);
    f = fopen(path, "wb");
    if (!f)
    {
        free(text);
        return 0;
    }
    if (key_line)
    {
        /* Replace the whole line of the key. */
        head = key_line;
        tail = key_end;
        if (tail > head && tail[-1] == '\r')
            tail--;
        fwrite(text, 1, head - text, f);
        fprintf(f, "%s=%s", key, value);
        fputs(tail, f);
    }
    else if (sec_end)
    {
        /* Add the key after the last line of its section. */
        const char *eol = strchr(sec_end, '\n');
        head = eol ? eol + 1 : sec_end + strlen(sec_end);
        fwrite(text, 1, head - text, f);
        if (!eol)
            fputs("\r\n", f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(head, f);
    }
    else
    {
        fputs(text, f);
        if (len > 0 && text[len - 1] != '\n')
            fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    }
    fclose(f);
    free(text);
    return 1;
}
