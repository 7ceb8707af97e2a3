/* Stand-in for the Windows display API (user32/gdi32) that Win32.cs calls, under Mono on Linux: the X display's current size is the only mode, and every change succeeds. */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>

#define DISP_CHANGE_SUCCESSFUL 0

#define FALLBACK_WIDTH 1024
#define FALLBACK_HEIGHT 768

typedef int32_t BOOL;

/* DEVMODE as Win32.cs declares it (explicit offsets), up to the fields Win32.cs reads back: bits per pixel and size. */
typedef struct
{
    char unread[104];
    int32_t dmBitsPerPel;
    int32_t dmPelsWidth;
    int32_t dmPelsHeight;
} DEVMODE;

_Static_assert(offsetof(DEVMODE, dmBitsPerPel) == 104, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmPelsWidth) == 108, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmPelsHeight) == 112, "DEVMODE layout");

static int screen_width_;
static int screen_height_;

/* Reads the X display's size through libX11 loaded at run time, so no X headers are needed to build. */
static void query_screen_size(void)
{
    typedef void *(*XOpenDisplayFn)(const char *);
    typedef int (*XDefaultScreenFn)(void *);
    typedef int (*XDisplaySizeFn)(void *, int);
    typedef int (*XCloseDisplayFn)(void *);

    void *x11;
    XOpenDisplayFn openDisplay;
    XDefaultScreenFn defaultScreen;
    XDisplaySizeFn displayWidth;
    XDisplaySizeFn displayHeight;
    XCloseDisplayFn closeDisplay;
    void *display;
    int screen;

    if (screen_width_ > 0)
    {
        return;
    }

    screen_width_ = FALLBACK_WIDTH;
    screen_height_ = FALLBACK_HEIGHT;

    x11 = dlopen("libX11.so.6", RTLD_LAZY | RTLD_LOCAL);
    if (x11 == NULL)
    {
        return;
    }

    openDisplay = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
    defaultScreen = (XDefaultScreenFn)dlsym(x11, "XDefaultScreen");
    displayWidth = (XDisplaySizeFn)dlsym(x11, "XDisplayWidth");
    displayHeight = (XDisplaySizeFn)dlsym(x11, "XDisplayHeight");
    closeDisplay = (XCloseDisplayFn)dlsym(x11, "XCloseDisplay");

    if (openDisplay != NULL && defaultScreen != NULL && displayWidth != NULL && displayHeight != NULL && closeDisplay != NULL)
    {
        display = openDisplay(NULL);
        if (display != NULL)
        {
            screen = defaultScreen(display);
            if (displayWidth(display, screen) > 0 && displayHeight(display, screen) > 0)
            {
                screen_width_ = displayWidth(display, screen);
                screen_height_ = displayHeight(display, screen);
            }
            closeDisplay(display);
        }
    }

    /* libX11 stays loaded: unloading it after use is unsafe */
}

BOOL EnumDisplaySettings(const char *deviceName, int32_t modeNum, DEVMODE *devMode)
{
    (void)deviceName;

    if (devMode == NULL)
    {
        return 0;
    }
    /* the one mode is number 0 */
    if (modeNum != 0)
    {
        return 0;
    }

    query_screen_size();
    devMode->dmBitsPerPel = 32;
    devMode->dmPelsWidth = screen_width_;
    devMode->dmPelsHeight = screen_height_;
    return 1;
}

int32_t ChangeDisplaySettings(DEVMODE *devMode, int32_t flags)
{
    (void)devMode;
    (void)flags;
    return DISP_CHANGE_SUCCESSFUL;
}

void *GetDC(void *hWnd)
{
    (void)hWnd;
    return (void *)1;
}

BOOL SetDeviceGammaRamp(void *hDC, void *ramp)
{
    (void)hDC;
    (void)ramp;
    return 1;
}

void *RegisterDeviceNotification(void *hRecipient, void *notificationFilter, int32_t flags)
{
    (void)hRecipient;
    (void)notificationFilter;
    (void)flags;
    return NULL;
}

BOOL UnregisterDeviceNotification(void *handle)
{
    (void)handle;
    return 1;
}
