/*
 * Stand-in for Windows' user32.dll and kernel32.dll, not Windows: the seven functions that
 * src/ColorDialogEx.cs imports, on the X display, where Mono's control Handle is an X window.
 */
#include <X11/Xlib.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <sys/syscall.h>
#include <unistd.h>

#define HCBT_ACTIVATE 5

typedef struct { int left, top, right, bottom; } RECT;
typedef intptr_t (*HOOKPROC)(int code, intptr_t wParam, intptr_t lParam);
typedef struct { Display *display; HOOKPROC proc; volatile int unhooked; } Hook;

/* A display connection per thread, shared with no other. */
static __thread Display *thread_display;

static Display *display(void)
{
    if (!thread_display)
        thread_display = XOpenDisplay(NULL);
    return thread_display;
}

/* GWL_HINSTANCE: an X window belongs to no module instance. */
intptr_t GetWindowLong(intptr_t hWnd, int nIndex)
{
    return 0;
}

intptr_t GetCurrentThreadId(void)
{
    return syscall(SYS_gettid);
}

/* The window's rectangle in root coordinates. */
int GetWindowRect(intptr_t hWnd, RECT *rect)
{
    XWindowAttributes attributes;
    Window child;

    if (!XGetWindowAttributes(display(), hWnd, &attributes)
        || !XTranslateCoordinates(display(), hWnd, attributes.root, 0, 0, &rect->left, &rect->top, &child))
        return 0;
    rect->right = rect->left + attributes.width;
    rect->bottom = rect->top + attributes.height;
    return 1;
}

/* Moves the window; size and stacking stay, as ColorDialogEx's flags ask. */
int SetWindowPos(intptr_t hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, unsigned int uFlags)
{
    XMoveWindow(display(), hWnd, x, y);
    XSync(display(), False);
    return 1;
}

/* Calls the hook procedure for each new top-level window mapped, until the hook is unhooked. */
static void *listen_hook(void *arg)
{
    Hook *hook = arg;
    XEvent event;

    thread_display = hook->display;
    while (!hook->unhooked) {
        XNextEvent(hook->display, &event);
        if (!hook->unhooked && event.type == MapNotify && !event.xmap.override_redirect)
            hook->proc(HCBT_ACTIVATE, event.xmap.window, 0);
    }
    XCloseDisplay(hook->display);
    free(hook);
    return NULL;
}

/* WH_CBT: the root window's SubstructureNotify is selected before this returns. */
intptr_t SetWindowsHookEx(int idHook, HOOKPROC lpfn, intptr_t hInstance, intptr_t threadId)
{
    Hook *hook = calloc(1, sizeof *hook);
    pthread_t thread;

    hook->proc = lpfn;
    hook->display = XOpenDisplay(NULL);
    XSelectInput(hook->display, DefaultRootWindow(hook->display), SubstructureNotifyMask);
    XSync(hook->display, False);
    pthread_create(&thread, NULL, listen_hook, hook);
    pthread_detach(thread);
    return (intptr_t)hook;
}

int UnhookWindowsHookEx(intptr_t hHook)
{
    ((Hook *)hHook)->unhooked = 1;
    return 1;
}

/* There is no next hook. */
intptr_t CallNextHookEx(intptr_t hHook, int nCode, intptr_t wParam, intptr_t lParam)
{
    return 0;
}
