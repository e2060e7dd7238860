/* Stand-in for the Windows user32.dll calls of FormNotify: keeps each window's long values
 * (GetWindowLong/SetWindowLong) and accepts SetWindowPos and SetFocus. */
#include <stdint.h>

#define SLOTS 256

static struct { void *hwnd; int index; int value; } longs[SLOTS];
static int used;

static int find(void *hwnd, int index)
{
    int i;
    for (i = 0; i < used; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index) return i;
    return -1;
}

int GetWindowLong(void *hwnd, int index)
{
    int i = find(hwnd, index);
    return i < 0 ? 0 : longs[i].value;
}

/* Returns the value it replaces, as Windows does. */
int SetWindowLong(void *hwnd, int index, int value)
{
    int i = find(hwnd, index), old = 0;
    if (i < 0) {
        i = used < SLOTS ? used++ : SLOTS - 1;
        longs[i].hwnd = hwnd;
        longs[i].index = index;
    } else {
        old = longs[i].value;
    }
    longs[i].value = value;
    return old;
}

int SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, unsigned flags)
{
    return 1;
}

/* No window of the stand-in has the keyboard focus, so the previous focus is none. */
void *SetFocus(void *hwnd)
{
    return 0;
}
