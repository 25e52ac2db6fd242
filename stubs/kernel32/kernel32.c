/* 替身：Windows kernel32 的 INI 读写函数（IniFile 调用的三个），在 Linux 下真实读写 INI 文件。
 * gcc -shared -fPIC -o libkernel32.so kernel32.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 4096

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* 按 Windows 路径打开：反斜杠换成斜杠 */
static FILE *open_ini(const char *path, const char *mode)
{
    char p[4096];
    snprintf(p, sizeof p, "%s", path);
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    return fopen(p, mode);
}

/* 读入全部行；返回行数 */
static int load(const char *path, char **lines)
{
    char buf[4096];
    int n = 0;
    FILE *f = open_ini(path, "r");
    if (!f) return 0;
    while (n < MAX_LINES && fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        lines[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

static void release(char **lines, int n)
{
    for (int i = 0; i < n; i++) free(lines[i]);
}

/* 行是节头时返回节名（写入 name），否则 0 */
static int section_of(const char *line, char *name, size_t size)
{
    char tmp[4096], *t, *e;
    strncpy(tmp, line, sizeof tmp - 1);
    tmp[sizeof tmp - 1] = 0;
    t = trim(tmp);
    if (*t != '[' || !(e = strchr(t, ']'))) return 0;
    *e = 0;
    snprintf(name, size, "%s", trim(t + 1));
    return 1;
}

/* 行是 key=value 且键名相符时返回值的位置 */
static char *value_of(char *line, const char *key)
{
    char tmp[4096], *eq = strchr(line, '=');
    size_t len;
    if (!eq) return NULL;
    len = (size_t)(eq - line) < sizeof tmp ? (size_t)(eq - line) : sizeof tmp - 1;
    memcpy(tmp, line, len);
    tmp[len] = 0;
    return strcasecmp(trim(tmp), key) == 0 ? eq + 1 : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *lines[MAX_LINES], name[4096], tmp[4096];
    const char *found = def ? def : "";
    int n = load(path, lines), in = 0;
    for (int i = 0; i < n; i++) {
        char *v;
        if (section_of(lines[i], name, sizeof name)) { in = strcasecmp(name, section) == 0; continue; }
        if (in && (v = value_of(lines[i], key))) {
            snprintf(tmp, sizeof tmp, "%s", v);
            found = trim(tmp);
            break;
        }
    }
    snprintf(ret, size, "%s", found);
    release(lines, n);
    return (int)strlen(ret);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *lines[MAX_LINES], name[4096];
    int n, in = 0, start = -1, end = -1, hit = -1;
    FILE *f;
    if (!section) return 0;
    n = load(path, lines);
    for (int i = 0; i < n; i++) {
        if (section_of(lines[i], name, sizeof name)) {
            in = strcasecmp(name, section) == 0;
            if (in) start = i, end = i + 1;
            continue;
        }
        if (in) {
            if (*trim(strcpy(name, lines[i]))) end = i + 1;
            if (key && hit < 0 && value_of(lines[i], key)) hit = i;
        }
    }
    f = open_ini(path, "w");
    if (!f) { release(lines, n); return 0; }
    for (int i = 0; i < n; i++) {
        if (start >= 0 && !key && i >= start && i < end) continue;          /* 删除整节 */
        if (i == hit) {
            if (val) fprintf(f, "%s=%s\n", key, val);                        /* 改值；val 为空则删键 */
            continue;
        }
        fprintf(f, "%s\n", lines[i]);
        if (i == end - 1 && hit < 0 && key && val) fprintf(f, "%s=%s\n", key, val);
    }
    if (start < 0 && key && val) fprintf(f, "[%s]\n%s=%s\n", section, key, val);
    fclose(f);
    release(lines, n);
    return 1;
}

unsigned int GetPrivateProfileSectionNames(char *buf, unsigned int size, const char *path)
{
    char *lines[MAX_LINES], name[4096];
    unsigned int pos = 0;
    int n = load(path, lines);
    if (size < 2) { release(lines, n); return 0; }
    for (int i = 0; i < n; i++) {
        size_t len;
        if (!section_of(lines[i], name, sizeof name)) continue;
        len = strlen(name);
        if (pos + len + 2 > size) break;
        memcpy(buf + pos, name, len + 1);
        pos += (unsigned int)len + 1;
    }
    buf[pos] = 0;
    if (pos == 0) buf[1] = 0;
    release(lines, n);
    return pos;
}
