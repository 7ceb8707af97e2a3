/* Stand-in for the Windows display API (user32/gdi32) that Win32.cs calls, under Mono on Linux: the X display's current size is the only mode, and every change succeeds. */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>

#define ENUM_CURRENT_SETTINGS (-1)
#define ENUM_REGISTRY_SETTINGS (-2)

#define DM_BITSPERPEL 0x00040000
#define DM_PELSWIDTH 0x00080000
#define DM_PELSHEIGHT 0x00100000
#define DM_DISPLAYFREQUENCY 0x00400000

#define DISP_CHANGE_SUCCESSFUL 0

#define FALLBACK_WIDTH 1024
#define FALLBACK_HEIGHT 768

typedef int32_t BOOL;

/* DEVMODE as Win32.cs declares it: the display form of DEVMODEA, 124 bytes, ANSI names. */
typedef struct
{
    char dmDeviceName[32];
    int16_t dmSpecVersion;
    int16_t dmDriverVersion;
    int16_t dmSize;
    int16_t dmDriverExtra;
    int32_t dmFields;
    int32_t dmPositionX;
    int32_t dmPositionY;
    int32_t dmDisplayOrientation;
    int32_t dmDisplayFixedOutput;
    int16_t dmColor;
    int16_t dmDuplex;
    int16_t dmYResolution;
    int16_t dmTTOption;
    int16_t dmCollate;
    char dmFormName[32];
    int16_t dmLogPixels;
    int32_t dmBitsPerPel;
    int32_t dmPelsWidth;
    int32_t dmPelsHeight;
    int32_t dmDisplayFlags;
    int32_t dmDisplayFrequency;
} DEVMODE;

_Static_assert(offsetof(DEVMODE, dmFields) == 40, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmBitsPerPel) == 104, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmPelsWidth) == 108, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmPelsHeight) == 112, "DEVMODE layout");
_Static_assert(offsetof(DEVMODE, dmDisplayFrequency) == 120, "DEVMODE layout");
_Static_assert(sizeof(DEVMODE) == 124, "DEVMODE layout");

/* RAMP as Win32.cs declares it: 256 red, green and blue 16-bit entries. */
typedef struct
{
    uint16_t Red[256];
    uint16_t Green[256];
    uint16_t Blue[256];
} RAMP;

/* DEV_BROADCAST_DEVICEINTERFACE as Win32.cs declares it (sequential, one name char). */
typedef struct
{
    int32_t dbcc_size;
    int32_t dbcc_devicetype;
    int32_t dbcc_reserved;
    uint8_t dbcc_classguid[16];
    char dbcc_name;
} DEV_BROADCAST_DEVICEINTERFACE;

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
    if (modeNum != 0 && modeNum != ENUM_CURRENT_SETTINGS && modeNum != ENUM_REGISTRY_SETTINGS)
    {
        return 0;
    }

    query_screen_size();
    devMode->dmFields = DM_BITSPERPEL | DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFREQUENCY;
    devMode->dmBitsPerPel = 32;
    devMode->dmPelsWidth = screen_width_;
    devMode->dmPelsHeight = screen_height_;
    devMode->dmDisplayFlags = 0;
    devMode->dmDisplayFrequency = 60;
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

BOOL SetDeviceGammaRamp(void *hDC, RAMP *ramp)
{
    (void)hDC;
    (void)ramp;
    return 1;
}

void *RegisterDeviceNotification(void *hRecipient, DEV_BROADCAST_DEVICEINTERFACE *notificationFilter, int32_t flags)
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
