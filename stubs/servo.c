/*
 * Servo stand-in: plays a serial-bus servo for IcsServoManager on a machine without one.
 * It holds a 16-byte settings table (the ROM defaults that RSx names) and a model byte, opens a
 * pseudo-terminal and links it under a name that Mono's SerialPort.GetPortNames lists
 * (/dev/ttyUSB0 unless another is given). It echoes every byte, as the bus does, then answers:
 *   0xE5                        -> model, checksum
 *   0xC5                        -> the 16 settings bytes, checksum
 *   0xD5, 16 bytes, checksum    -> stores the bytes and answers 0x06 (0x15, storing nothing,
 *                                  when the checksum does not match)
 *   0xF5, model, model          -> stores the model and answers 0x06
 * The checksum is the byte sum of the bytes between the command and the checksum.
 * Usage: servo [link]. It runs until it is stopped, and removes its link on SIGTERM or SIGINT.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

static const char *link_name = "/dev/ttyUSB0";
static unsigned char table[16] = {
    0x5a, 0x19, 0x7f, 0x06, 0x04, 0x19, 0xfa, 0xb7,
    0xe6, 0x65, 0xe6, 0x65, 0x01, 0x06, 0x50, 0x80,
};
static unsigned char model = 0x00;

static void quit(int sig)
{
    unlink(link_name);
    _exit(0);
}

static unsigned char sum(const unsigned char *bytes, int count)
{
    unsigned char total = 0;
    while (count-- > 0)
        total += *bytes++;
    return total;
}

static int frame_length(unsigned char command)
{
    switch (command) {
    case 0xE5: case 0xC5: return 1;
    case 0xD5: return 18;
    case 0xF5: return 3;
    default: return 0;
    }
}

/* Builds the answer to a whole frame and returns its length. */
static int answer(const unsigned char *frame, unsigned char *out)
{
    switch (frame[0]) {
    case 0xE5:
        out[0] = model;
        out[1] = model;
        return 2;
    case 0xC5:
        memcpy(out, table, 16);
        out[16] = sum(table, 16);
        return 17;
    case 0xD5:
        if (sum(frame + 1, 16) != frame[17]) {
            out[0] = 0x15;
            return 1;
        }
        memcpy(table, frame + 1, 16);
        break;
    case 0xF5:
        model = frame[1];
        break;
    }
    out[0] = 0x06;
    return 1;
}

int main(int argc, char **argv)
{
    unsigned char frame[18], out[17], byte;
    int master, slave, have = 0;
    struct termios raw;

    if (argc > 1)
        link_name = argv[1];
    master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master)) {
        perror("servo: pseudo-terminal");
        return 1;
    }
    /* The stand-in keeps the terminal open, so that it outlives the program's open and close. */
    slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    tcgetattr(slave, &raw);
    cfmakeraw(&raw);
    tcsetattr(slave, TCSANOW, &raw);
    unlink(link_name);
    if (symlink(ptsname(master), link_name)) {
        perror(link_name);
        return 1;
    }
    signal(SIGTERM, quit);
    signal(SIGINT, quit);
    printf("servo stand-in on %s (%s)\n", link_name, ptsname(master));
    fflush(stdout);

    while (read(master, &byte, 1) == 1) {
        write(master, &byte, 1);
        if (have == 0 && frame_length(byte) == 0)
            continue;
        frame[have++] = byte;
        if (have == frame_length(frame[0])) {
            write(master, out, answer(frame, out));
            have = 0;
        }
    }
    quit(0);
    return 0;
}
