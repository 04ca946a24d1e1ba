/*
 * Stand-in for the modem-control lines of a real serial adapter, so that Mono's SerialPort can
 * open a pseudo-terminal (the servo stand-in's port). Given in LD_PRELOAD. A pseudo-terminal
 * refuses TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC; on a terminal that refuses them, TIOCMGET
 * answers that no line is set and the others succeed. Every other call is the real ioctl's.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    void *arg;
    va_list ap;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real == NULL)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real(fd, request, arg);
    if (rc == -1 && errno == ENOTTY && isatty(fd) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return rc;
}
