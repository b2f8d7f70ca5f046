/*
 * Stand-in for the Windows user32 API, so that the program (and the bot stand-in) run under Mono
 * on X11: only the calls that they make, with the behaviour that Windows gives them, over the
 * windows that Mono's Windows Forms driver creates (each control is an outer X window whose only
 * child is the client window that Control.Handle names). A form's top-level window is the outer
 * window that a window manager marks with WM_STATE inside its frame, or a child of the root.
 * - Messages are posted as the ClientMessage that Mono's driver takes as a posted message.
 * - WM_COPYDATA carries a pointer, so its data goes through a shared mapping at one fixed address
 *   in every process that loads this library (the start command preloads it).
 * - Hotkeys are key grabs on the root window, watched by a thread of this library.
 */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/keysym.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

typedef int BOOL;
typedef uint16_t WCHAR;
typedef BOOL (*WNDENUMPROC)(intptr_t hwnd, int lParam);
typedef struct { int x, y; } POINT;
typedef struct { uintptr_t dwData; uint32_t cbData; void *lpData; } COPYDATASTRUCT;

#define WM_COPYDATA 0x004A
#define WM_HOTKEY 0x0312

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy, *hk_dpy;
static int (*next_handler)(Display *, XErrorEvent *);
static int last_error;

/* Errors on this library's own connections are kept for the caller; the rest go on. */
static int on_error(Display *d, XErrorEvent *e)
{
    if (d == dpy || d == hk_dpy) {
        last_error = e->error_code;
        return 0;
    }
    return next_handler ? next_handler(d, e) : 0;
}

static Display *open_display(void)
{
    Display *d = XOpenDisplay(NULL);
    int (*old)(Display *, XErrorEvent *) = XSetErrorHandler(on_error);
    if (old != on_error) next_handler = old;
    return d;
}

/* Takes the lock and opens the library's connection; NULL without a display. */
static Display *enter(void)
{
    pthread_mutex_lock(&lock);
    if (!dpy) dpy = open_display();
    if (!dpy) pthread_mutex_unlock(&lock);
    return dpy;
}

static Window parent_of(Window w)
{
    Window root, parent = 0, *kids = NULL;
    unsigned int n;
    if (!XQueryTree(dpy, w, &root, &parent, &kids, &n)) return 0;
    if (kids) XFree(kids);
    return parent;
}

static Window first_child(Window w)
{
    Window root, parent, *kids = NULL, child = 0;
    unsigned int n;
    if (XQueryTree(dpy, w, &root, &parent, &kids, &n) && n > 0) child = kids[0];
    if (kids) XFree(kids);
    return child;
}

/* The first value of a window's property, or 1 for one that is there with another value; 0 when
 * it is not there. */
static Window window_property(Window w, const char *name)
{
    Atom type;
    int format;
    unsigned long n = 0, rest;
    unsigned char *data = NULL;
    Window value = 0;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, 1, False, AnyPropertyType,
                           &type, &format, &n, &rest, &data) == Success && data) {
        value = type == None ? 0 : n > 0 && format == 32 && *(unsigned long *)data ? *(unsigned long *)data : 1;
        XFree(data);
    }
    return value;
}

/* The form's top-level window for a child of the root: the one that the manager marks with
 * WM_STATE (the child itself, or the child of its frame), else the child. */
static Window top_of(Window w)
{
    Window root, parent, *kids = NULL, top = w;
    unsigned int n = 0;
    if (!window_property(w, "WM_STATE") && XQueryTree(dpy, w, &root, &parent, &kids, &n))
        for (unsigned int i = 0; i < n; i++)
            if (window_property(kids[i], "WM_STATE")) { top = kids[i]; break; }
    if (kids) XFree(kids);
    return top;
}

/* Mono asks for PropertyChange events on a control's outer window, not on its client window. */
static int is_outer(Window w)
{
    XWindowAttributes a;
    return XGetWindowAttributes(dpy, w, &a) && (a.all_event_masks & PropertyChangeMask);
}

/* ---- shared mapping for WM_COPYDATA ---- */

#define SHARED_ADDRESS ((void *)0x30000000)
#define SLOT_SIZE 4096
#define SLOTS 256
typedef struct { COPYDATASTRUCT cds; char data[SLOT_SIZE - sizeof(COPYDATASTRUCT)]; } slot;
typedef struct { uint32_t next; char pad[SLOT_SIZE - 4]; slot slots[SLOTS]; } shared_area;
static shared_area *shared;

__attribute__((constructor)) static void map_shared(void)
{
    int fd = shm_open("/win32-standin-copydata", O_RDWR | O_CREAT, 0666);
    if (fd < 0) return;
    if (ftruncate(fd, sizeof(shared_area)) == 0) {
        void *p = mmap(SHARED_ADDRESS, sizeof(shared_area), PROT_READ | PROT_WRITE,
                       MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0);
        if (p == SHARED_ADDRESS) shared = p;
        else if (p != MAP_FAILED) munmap(p, sizeof(shared_area));
    }
    close(fd);
}

/* ---- messages ---- */

BOOL PostMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    if (!enter()) return 0;
    XEvent ev;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.display = dpy;
    ev.xclient.window = hwnd;
    ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wParam;
    ev.xclient.data.l[3] = lParam;
    last_error = 0;
    XSendEvent(dpy, hwnd, False, NoEventMask, &ev);
    XSync(dpy, False);
    BOOL ok = last_error == 0;
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Only WM_COPYDATA is sent; it is delivered as a posted message, so nothing is returned. */
intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wParam, COPYDATASTRUCT *data)
{
    if (msg != WM_COPYDATA || !shared || !data) return 0;
    slot *s = &shared->slots[__atomic_fetch_add(&shared->next, 1, __ATOMIC_SEQ_CST) % SLOTS];
    uint32_t n = data->cbData < sizeof s->data - 1 ? data->cbData : sizeof s->data - 1;
    memcpy(s->data, data->lpData, n);
    s->data[n] = 0;
    s->cds.dwData = data->dwData;
    s->cds.cbData = n;
    s->cds.lpData = s->data;
    PostMessage(hwnd, msg, wParam, (intptr_t)&s->cds);
    return 0;
}

/* ---- windows ---- */

/* Each form's client window, that is, the first child of each form's top-level window. */
BOOL EnumWindows(WNDENUMPROC callback, int lParam)
{
    if (!enter()) return 0;
    Window root, parent, *tops = NULL;
    unsigned int n = 0, count = 0;
    XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &tops, &n);
    Window *handles = calloc(n + 1, sizeof(Window));
    for (unsigned int i = 0; i < n; i++)
        if ((handles[count] = first_child(top_of(tops[i]))) != 0) count++;
    if (tops) XFree(tops);
    pthread_mutex_unlock(&lock);
    for (unsigned int i = 0; i < count; i++)
        if (!callback(handles[i], lParam)) break;
    free(handles);
    return 1;
}

/* The title of the form, kept on its outer window, as UTF-16. */
int GetWindowTextW(intptr_t hwnd, WCHAR *text, int max)
{
    if (max <= 0) return 0;
    text[0] = 0;
    if (!enter()) return 0;
    Atom type;
    int format, count = 0;
    unsigned long n = 0, rest;
    unsigned char *utf8 = NULL;
    Window outer = parent_of(hwnd);
    if (outer && XGetWindowProperty(dpy, outer, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 4096, False,
                                    AnyPropertyType, &type, &format, &n, &rest, &utf8) == Success && utf8) {
        for (unsigned long i = 0; i < n && count < max - 1;) {
            uint32_t c = utf8[i++];
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
            c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
            while (more-- > 0 && i < n) c = (c << 6) | (utf8[i++] & 0x3F);
            if (c >= 0x10000) {
                if (count + 2 > max - 1) break;
                text[count++] = 0xD800 + ((c - 0x10000) >> 10);
                c = 0xDC00 + ((c - 0x10000) & 0x3FF);
            }
            text[count++] = c;
        }
        text[count] = 0;
    }
    if (utf8) XFree(utf8);
    pthread_mutex_unlock(&lock);
    return count;
}

/* Mono registers no window classes: every window answers as a Windows Forms window would. */
int GetClassNameW(intptr_t hwnd, WCHAR *name, int max)
{
    static const char cls[] = "WindowsForms10.Window.8.app.0.2bf8098_r6_ad1";
    int n = 0;
    (void)hwnd;
    for (; cls[n] && n < max - 1; n++) name[n] = cls[n];
    if (max > 0) name[n] = 0;
    return n;
}

/* The deepest window under the point; an outer window (a control's border) stands for its client
 * window, and a form's frame for the form's client window. */
int WindowFromPoint(int x, int y)
{
    if (!enter()) return 0;
    Window root = DefaultRootWindow(dpy), w = root, child = 0, top = 0;
    int wx, wy, inside = 0;
    while (XTranslateCoordinates(dpy, root, w, x, y, &wx, &wy, &child) && child) {
        w = child;
        if (!top) top = top_of(w);
        inside |= w == top;
    }
    if (top && !inside) w = first_child(top);
    else if (is_outer(w) && (child = first_child(w)) != 0) w = child;
    pthread_mutex_unlock(&lock);
    return w == root ? 0 : (int)w;
}

/* The client window of the control that holds this one; for a form, the client window of its
 * owner (Mono names the owner's outer window in WM_TRANSIENT_FOR, as for a popup menu), else 0. */
intptr_t GetParent(intptr_t hwnd)
{
    if (!enter()) return 0;
    Window root = DefaultRootWindow(dpy), p = parent_of(hwnd), pp = p && p != root ? parent_of(p) : 0;
    if (pp == root || (pp && window_property(p, "WM_STATE"))) {
        Window owner = window_property(p, "WM_TRANSIENT_FOR");
        pp = owner && owner != root ? first_child(owner) : 0;
    }
    pthread_mutex_unlock(&lock);
    return pp;
}

int GetSystemMetrics(int index)
{
    if (!enter()) return 0;
    int value = index == 0 ? DisplayWidth(dpy, DefaultScreen(dpy))
              : index == 1 ? DisplayHeight(dpy, DefaultScreen(dpy)) : 0;
    pthread_mutex_unlock(&lock);
    return value;
}

BOOL GetCursorPos(POINT *point)
{
    if (!enter()) return 0;
    Window root, child;
    int wx, wy;
    unsigned int mask;
    BOOL ok = XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &point->x, &point->y, &wx, &wy, &mask);
    pthread_mutex_unlock(&lock);
    return ok;
}

/* ---- hotkeys ---- */

#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
typedef struct { intptr_t hwnd; int id; unsigned int vk, mods; KeyCode code; unsigned int mask; } hotkey;
static hotkey hotkeys[64];
static int hotkey_count;
static pthread_t watcher;

static void grab(hotkey *h, int on)
{
    static const unsigned int extra[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
    Window root = DefaultRootWindow(hk_dpy);
    for (int i = 0; i < 4; i++) {
        if (on) XGrabKey(hk_dpy, h->code, h->mask | extra[i], root, True, GrabModeAsync, GrabModeAsync);
        else XUngrabKey(hk_dpy, h->code, h->mask | extra[i], root);
    }
}

static void *watch(void *unused)
{
    (void)unused;
    struct pollfd fd = { ConnectionNumber(hk_dpy), POLLIN, 0 };
    for (;;) {
        poll(&fd, 1, 200);
        pthread_mutex_lock(&lock);
        hotkey fired[8];
        int nfired = 0;
        while (XPending(hk_dpy)) {
            XEvent ev;
            XNextEvent(hk_dpy, &ev);
            if (ev.type != KeyPress) continue;
            unsigned int state = ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask);
            for (int i = 0; i < hotkey_count && nfired < 8; i++)
                if (hotkeys[i].code == ev.xkey.keycode && hotkeys[i].mask == state) fired[nfired++] = hotkeys[i];
        }
        pthread_mutex_unlock(&lock);
        for (int i = 0; i < nfired; i++)
            PostMessage(fired[i].hwnd, WM_HOTKEY, fired[i].id, (fired[i].vk << 16) | fired[i].mods);
    }
    return NULL;
}

/* Letters and digits, as the program offers them. */
BOOL RegisterHotKey(intptr_t hwnd, int id, unsigned int mods, unsigned int vk)
{
    KeySym sym = vk >= 'A' && vk <= 'Z' ? XK_a + (vk - 'A') : vk >= '0' && vk <= '9' ? XK_0 + (vk - '0') : NoSymbol;
    pthread_mutex_lock(&lock);
    if (!hk_dpy && (hk_dpy = open_display()) != NULL) pthread_create(&watcher, NULL, watch, NULL);
    BOOL ok = 0;
    if (hk_dpy && sym != NoSymbol && hotkey_count < 64) {
        hotkey h = { hwnd, id, vk, mods, XKeysymToKeycode(hk_dpy, sym),
                     (mods & MOD_ALT ? Mod1Mask : 0) | (mods & MOD_CONTROL ? ControlMask : 0) | (mods & MOD_SHIFT ? ShiftMask : 0) };
        for (int i = 0; i < hotkey_count; i++)
            if (hotkeys[i].code == h.code && hotkeys[i].mask == h.mask) h.code = 0;
        if (h.code) {
            last_error = 0;
            grab(&h, 1);
            XSync(hk_dpy, False);
            if (last_error) grab(&h, 0);
            else hotkeys[hotkey_count++] = h;
            XSync(hk_dpy, False);
            ok = last_error == 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

BOOL UnregisterHotKey(intptr_t hwnd, int id)
{
    BOOL ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < hotkey_count; i++) {
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            grab(&hotkeys[i], 0);
            XSync(hk_dpy, False);
            hotkeys[i] = hotkeys[--hotkey_count];
            ok = 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
