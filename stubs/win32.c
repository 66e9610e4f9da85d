/*
 * Stand-in for Windows' dwmapi.dll and user32.dll, which Linux lacks.
 * Built twice (libdwmapi.so, libuser32.so) so that Mono finds it for both names.
 * Under Mono a Form's Handle is its X11 window id, so windows are looked up on the
 * X server. It keeps thumbnails and their properties but draws nothing: it is not
 * a compositor. StubGetThumbnailProperties is for the tests only.
 */
#include <stdint.h>
#include <stdlib.h>
#include <X11/Xlib.h>

typedef int BOOL;
typedef int HRESULT;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cx, cy; } SIZE;
typedef struct
{
    uint32_t dwFlags;
    RECT rcDestination;
    RECT rcSource;
    unsigned char opacity;
    BOOL fVisible;
    BOOL fSourceClientAreaOnly;
} DWM_THUMBNAIL_PROPERTIES;

#define E_INVALIDARG ((HRESULT)0x80070057)
#define DWM_TNP_RECTDESTINATION 0x01
#define DWM_TNP_RECTSOURCE 0x02
#define DWM_TNP_OPACITY 0x04
#define DWM_TNP_VISIBLE 0x08
#define DWM_TNP_SOURCECLIENTAREAONLY 0x10

typedef struct thumbnail
{
    uintptr_t id;
    Window source;
    DWM_THUMBNAIL_PROPERTIES properties;
    struct thumbnail *next;
} thumbnail;

static thumbnail *thumbnails;
static uintptr_t last_id;
static int x_failed;

static int catch_error(Display *display, XErrorEvent *error)
{
    x_failed = 1;
    return 0;
}

/* Reads a window's attributes from the X server; false for an id that is no window. */
static int window_attributes(void *hwnd, XWindowAttributes *attributes)
{
    static Display *display;
    if (!display && !(display = XOpenDisplay(NULL)))
        return 0;
    if (!hwnd)
        return 0;
    x_failed = 0;
    int (*previous)(Display *, XErrorEvent *) = XSetErrorHandler(catch_error);
    Status found = XGetWindowAttributes(display, (Window)(uintptr_t)hwnd, attributes);
    XSetErrorHandler(previous);
    return found && !x_failed;
}

/* The link that points at the thumbnail with this handle, or at the list's end (NULL). */
static thumbnail **find(void *handle)
{
    thumbnail **link = &thumbnails;
    while (*link && (*link)->id != (uintptr_t)handle)
        link = &(*link)->next;
    return link;
}

BOOL IsWindow(void *hwnd)
{
    XWindowAttributes attributes;
    return window_attributes(hwnd, &attributes);
}

HRESULT DwmIsCompositionEnabled(BOOL *enabled)
{
    *enabled = 1;
    return 0;
}

HRESULT DwmRegisterThumbnail(void *destination, void *source, void **handle)
{
    if (!handle || !IsWindow(destination) || !IsWindow(source))
        return E_INVALIDARG;
    thumbnail *t = calloc(1, sizeof *t);
    t->id = ++last_id;
    t->source = (Window)(uintptr_t)source;
    t->next = thumbnails;
    thumbnails = t;
    *handle = (void *)t->id;
    return 0;
}

HRESULT DwmUnregisterThumbnail(void *handle)
{
    thumbnail **link = find(handle), *t = *link;
    if (!t)
        return E_INVALIDARG;
    *link = t->next;
    free(t);
    return 0;
}

HRESULT DwmUpdateThumbnailProperties(void *handle, const DWM_THUMBNAIL_PROPERTIES *properties)
{
    thumbnail *t = *find(handle);
    if (!t || !properties)
        return E_INVALIDARG;
    DWM_THUMBNAIL_PROPERTIES *kept = &t->properties;
    uint32_t flags = properties->dwFlags;
    if (flags & DWM_TNP_RECTDESTINATION)
        kept->rcDestination = properties->rcDestination;
    if (flags & DWM_TNP_RECTSOURCE)
        kept->rcSource = properties->rcSource;
    if (flags & DWM_TNP_OPACITY)
        kept->opacity = properties->opacity;
    if (flags & DWM_TNP_VISIBLE)
        kept->fVisible = properties->fVisible;
    if (flags & DWM_TNP_SOURCECLIENTAREAONLY)
        kept->fSourceClientAreaOnly = properties->fSourceClientAreaOnly;
    kept->dwFlags |= flags;
    return 0;
}

HRESULT DwmQueryThumbnailSourceSize(void *handle, SIZE *size)
{
    thumbnail *t = *find(handle);
    XWindowAttributes attributes;
    if (!t || !size || !window_attributes((void *)(uintptr_t)t->source, &attributes))
        return E_INVALIDARG;
    size->cx = attributes.width;
    size->cy = attributes.height;
    return 0;
}

/* For the tests: copies the properties kept for a thumbnail. */
HRESULT StubGetThumbnailProperties(void *handle, DWM_THUMBNAIL_PROPERTIES *properties)
{
    thumbnail *t = *find(handle);
    if (!t || !properties)
        return E_INVALIDARG;
    *properties = t->properties;
    return 0;
}
