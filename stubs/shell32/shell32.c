/* Stand-in for the Windows shell32.dll: ShellExecuteW hands the file or address to xdg-open, the
 * desktop's opener (stubs/path/xdg-open on the README's PATH plays the browser). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* UTF-16 (as Windows passes it) to UTF-8; NULL stays NULL. */
static char *utf8(const uint16_t *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (!s) return NULL;
    while (s[n]) n++;
    out = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = (char)(0xC0 | c >> 6); out[o++] = (char)(0x80 | (c & 0x3F)); }
        else { out[o++] = (char)(0xE0 | c >> 12); out[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); out[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[o] = 0;
    return out;
}

/* Returns a value above 32 when the opener was started, as ShellExecute does; 2 (file not found) when not. */
intptr_t ShellExecuteW(void *hwnd, const uint16_t *operation, const uint16_t *file,
                       const uint16_t *parameters, const uint16_t *directory, int show)
{
    char *path = utf8(file);
    pid_t pid;
    if (!path) return 2;
    pid = fork();
    if (pid == 0) {
        execlp("xdg-open", "xdg-open", path, (char *)NULL);
        _exit(127);
    }
    free(path);
    return pid > 0 ? 42 : 2;
}
