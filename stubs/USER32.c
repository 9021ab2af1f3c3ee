/*
 * Stand-in for the window-menu calls of the Windows USER32 DLL that SystemMenu makes under Mono
 * (GetSystemMenu, AppendMenuW, InsertMenuW). Built into libUSER32.so by Native.targets. It keeps
 * one menu for each window handle with the entries appended or inserted, and reports success;
 * nothing is drawn. GetSystemMenu(window, 1) resets the window's menu to empty.
 */
#include <stdint.h>
#include <string.h>

#define MAX_MENUS 256
#define MAX_ENTRIES 64
#define MAX_TEXT 128

typedef struct {
    int flags;
    int id;
    uint16_t text[MAX_TEXT];
} entry_t;

typedef struct {
    void *window;
    int count;
    entry_t entries[MAX_ENTRIES];
} menu_t;

static menu_t menus[MAX_MENUS];
static int menu_count;

/* The handle of a menu is its index plus one, so it is never zero. */
static menu_t *menu_of(intptr_t handle)
{
    return handle > 0 && handle <= menu_count ? &menus[handle - 1] : NULL;
}

intptr_t GetSystemMenu(void *window, int reset)
{
    int i;
    for (i = 0; i < menu_count && menus[i].window != window; i++)
        ;
    if (i == menu_count) {
        if (menu_count == MAX_MENUS)
            return 0;
        menus[menu_count++].window = window;
    }
    if (reset) {
        menus[i].count = 0;
        return 0;
    }
    return i + 1;
}

static int insert(intptr_t handle, int position, int flags, int id, const uint16_t *text)
{
    menu_t *menu = menu_of(handle);
    int length = 0;
    if (!menu || menu->count == MAX_ENTRIES)
        return 0;
    if (position < 0 || position > menu->count)
        position = menu->count;
    memmove(&menu->entries[position + 1], &menu->entries[position], (menu->count - position) * sizeof(entry_t));
    menu->entries[position].flags = flags;
    menu->entries[position].id = id;
    while (text && text[length] && length < MAX_TEXT - 1) {
        menu->entries[position].text[length] = text[length];
        length++;
    }
    menu->entries[position].text[length] = 0;
    menu->count++;
    return 1;
}

int AppendMenuW(intptr_t menu, int flags, int id, const uint16_t *text)
{
    return insert(menu, -1, flags, id, text);
}

/* Only positions are supported (MF_BYPOSITION), which is how SystemMenu inserts. */
int InsertMenuW(intptr_t menu, int position, int flags, int id, const uint16_t *text)
{
    return insert(menu, position, flags, id, text);
}
