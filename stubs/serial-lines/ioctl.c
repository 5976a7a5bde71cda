/*
 * Stand-in for the modem-control lines (RTS, DTR, ...) of a serial port, for the Linux tests
 * only. A pseudo-terminal has no such lines, so the real ioctl fails with ENOTTY for
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC and .NET's SerialPort throws when RtsEnable is set.
 * Preloaded into the test host (LD_PRELOAD), this ioctl passes every call on to the real one and,
 * only where that fails with ENOTTY for those four requests, keeps the line bits of the file
 * descriptor itself and succeeds.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FDS 1024

static int lines[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;
    int *bits;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= MAX_FDS)
        return result;
    bits = (int *)arg;
    switch (request)
    {
    case TIOCMGET:
        *bits = lines[fd];
        break;
    case TIOCMSET:
        lines[fd] = *bits;
        break;
    case TIOCMBIS:
        lines[fd] |= *bits;
        break;
    case TIOCMBIC:
        lines[fd] &= ~*bits;
        break;
    default:
        return result;
    }
    errno = 0;
    return 0;
}
