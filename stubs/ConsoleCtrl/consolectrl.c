/*
 * Stand-in for Windows' SetConsoleCtrlHandler (Kernel32), which Linux does not have. The TWAP
 * program maps Kernel32 to this library with a <dllmap> in its .exe.config. Ctrl+C (SIGINT) is
 * handed to the registered handler as CTRL_C_EVENT (0) and SIGTERM as CTRL_CLOSE_EVENT (2). The
 * signal handler only writes the code to a pipe, since managed code cannot run inside a signal
 * handler. A thread of this library reads it and starts a thread of its own for each call of the
 * handler, so that the reading thread never joins the runtime, which would wait for it at exit.
 */
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef int (*handler_routine)(int ctrl_type);

static handler_routine registered;
static int pipe_fds[2] = { -1, -1 };

static void on_signal(int signal_number)
{
    unsigned char code = signal_number == SIGINT ? 0 : 2;
    ssize_t written = write(pipe_fds[1], &code, 1);
    (void)written;
}

static void *call_handler(void *code)
{
    registered((int)(intptr_t)code);
    return 0;
}

static void *dispatch(void *unused)
{
    unsigned char code;
    pthread_t thread;
    (void)unused;
    while (read(pipe_fds[0], &code, 1) == 1) {
        if (registered && pthread_create(&thread, 0, call_handler, (void *)(intptr_t)code) == 0)
            pthread_detach(thread);
    }
    return 0;
}

int SetConsoleCtrlHandler(handler_routine routine, int add)
{
    struct sigaction action;
    pthread_t thread;

    if (!add) {
        registered = 0;
        return 1;
    }
    registered = routine;
    if (pipe_fds[0] >= 0)
        return 1;
    if (pipe(pipe_fds) != 0 || pthread_create(&thread, 0, dispatch, 0) != 0)
        return 0;
    pthread_detach(thread);
    memset(&action, 0, sizeof action);
    action.sa_handler = on_signal;
    sigemptyset(&action.sa_mask);
    sigaction(SIGINT, &action, 0);
    sigaction(SIGTERM, &action, 0);
    return 1;
}
