/* Stand-in for a G120 board waiting in its boot loader (no board here). Usage: board NAME
 * It makes the board's folder $G120_BOARDS/NAME (default: the temp folder's G120Boards), opens a
 * pseudo-terminal, writes the folder's `serial` file (one Win32_SerialPort row) and answers on it:
 *   V  its version text, then CR
 *   E  the number of sectors and CR, one '.' per sector erased, then CR; it forgets its images
 *   X  an XModem receive (CRC-16, 128- or 1024-byte blocks); the image is kept as TinyBooter.bin,
 *      the `serial` file removed, and the board reboots into TinyBooter: this program ends. */
#define _XOPEN_SOURCE 700
#define _DEFAULT_SOURCE
#include <dirent.h>
#include <fcntl.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <termios.h>
#include <unistd.h>

#define SOH 0x01
#define STX 0x02
#define EOT 0x04
#define ACK 0x06
#define NAK 0x15
#define CAN 0x18
#define SECTORS 30
#define VERSION "1.0"

static char folder[8192], serial_file[8200];

static void unplug(int sig)
{
    (void)sig;
    unlink(serial_file);
    _exit(1);
}

/* One byte within ms milliseconds: the byte, or -1. */
static int read_byte(int fd, int ms)
{
    struct pollfd p = { fd, POLLIN, 0 };
    unsigned char c;
    if (poll(&p, 1, ms) <= 0 || read(fd, &c, 1) != 1)
        return -1;
    return c;
}

static void send_byte(int fd, unsigned char c)
{
    if (write(fd, &c, 1) != 1)
        perror("write");
}

static unsigned short crc16(const unsigned char *data, int count)
{
    unsigned int crc = 0;
    for (int i = 0; i < count; i++) {
        crc ^= data[i] << 8;
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 0x8000) ? (crc << 1) ^ 0x1021 : crc << 1;
    }
    return crc & 0xFFFF;
}

/* Deletes the board's images (*.bin) and the running-firmware mark. */
static void forget_images(void)
{
    DIR *dir = opendir(folder);
    struct dirent *e;
    char path[8500];
    while (dir && (e = readdir(dir))) {
        size_t n = strlen(e->d_name);
        if (n > 4 && strcmp(e->d_name + n - 4, ".bin") == 0) {
            snprintf(path, sizeof path, "%s/%s", folder, e->d_name);
            unlink(path);
        }
    }
    if (dir)
        closedir(dir);
    snprintf(path, sizeof path, "%s/clr", folder);
    unlink(path);
}

static void erase(int fd)
{
    char text[16];
    int n = snprintf(text, sizeof text, "%d\r", SECTORS);
    if (write(fd, text, n) != n)
        perror("write");
    forget_images();
    for (int i = 0; i < SECTORS; i++)
        send_byte(fd, '.');
    send_byte(fd, '\r');
    printf("erased %d sectors\n", SECTORS);
}

/* XModem receive; returns the image's length, or -1 when the sender stops or cancels. */
static long receive(int fd, unsigned char **image)
{
    unsigned char block[1029];
    long length = 0, capacity = 0;
    int expected = 1, c = -1;

    for (int tries = 0; tries < 10 && c < 0; tries++) {
        send_byte(fd, 'C');
        c = read_byte(fd, 1000);
    }
    while (c >= 0) {
        if (c == EOT) {
            send_byte(fd, ACK);
            return length;
        }
        if (c == CAN)
            return -1;
        int size = (c == SOH) ? 128 : (c == STX) ? 1024 : 0, got = 0, b;
        while (size && got < size + 4 && (b = read_byte(fd, 1000)) >= 0)
            block[got++] = b;
        if (!size || got < size + 4 || (block[0] ^ block[1]) != 0xFF ||
            crc16(block + 2, size) != ((block[size + 2] << 8) | block[size + 3])) {
            tcflush(fd, TCIFLUSH);
            send_byte(fd, NAK);
        } else if (block[0] == (expected & 0xFF)) {
            if (length + size > capacity) {
                capacity = (length + size) * 2;
                *image = realloc(*image, capacity);
            }
            memcpy(*image + length, block + 2, size);
            length += size;
            expected++;
            send_byte(fd, ACK);
        } else if (block[0] == ((expected - 1) & 0xFF)) {
            send_byte(fd, ACK); /* a repeat of the block already kept */
        } else {
            send_byte(fd, CAN);
            return -1;
        }
        c = read_byte(fd, 10000);
    }
    return -1;
}

int main(int argc, char **argv)
{
    const char *boards = getenv("G120_BOARDS"), *tmp = getenv("TMPDIR");
    char tmpboards[4096], path[8500];
    struct termios raw;

    if (argc != 2 || !*argv[1] || strchr(argv[1], '/')) {
        fprintf(stderr, "usage: %s NAME\n", argv[0]);
        return 2;
    }
    if (!boards) {
        snprintf(tmpboards, sizeof tmpboards, "%s/G120Boards", tmp ? tmp : "/tmp");
        boards = tmpboards;
    }
    mkdir(boards, 0777);
    snprintf(folder, sizeof folder, "%s/%s", boards, argv[1]);
    mkdir(folder, 0777);
    snprintf(serial_file, sizeof serial_file, "%s/serial", folder);
    snprintf(path, sizeof path, "%s/clr", folder);
    unlink(path);

    int fd = posix_openpt(O_RDWR | O_NOCTTY);
    if (fd < 0 || grantpt(fd) || unlockpt(fd)) {
        perror("posix_openpt");
        return 1;
    }
    /* Held open so that the terminal stays up between the program's connections. */
    int hold = open(ptsname(fd), O_RDWR | O_NOCTTY);
    tcgetattr(hold, &raw);
    cfmakeraw(&raw);
    tcsetattr(hold, TCSANOW, &raw);

    signal(SIGINT, unplug);
    signal(SIGTERM, unplug);
    FILE *f = fopen(serial_file, "w");
    if (!f) {
        perror(serial_file);
        return 1;
    }
    fprintf(f, "DeviceID=%s\nDescription=RENVABEX Boot Loader Interface\nMaxBaudRate=115200\n", ptsname(fd));
    fclose(f);
    printf("%s waits in its boot loader at %s\n", argv[1], ptsname(fd));
    fflush(stdout);

    for (;;) {
        int c = read_byte(fd, -1);
        if (c == 'V') {
            if (write(fd, VERSION "\r", sizeof VERSION) != sizeof VERSION)
                perror("write");
        } else if (c == 'E') {
            erase(fd);
        } else if (c == 'X') {
            unsigned char *image = NULL;
            long length = receive(fd, &image);
            if (length < 0) {
                printf("load failed\n");
            } else {
                forget_images();
                snprintf(path, sizeof path, "%s/TinyBooter.bin", folder);
                f = fopen(path, "wb");
                if (!f || fwrite(image, 1, length, f) != (size_t)length || fclose(f)) {
                    perror(path);
                    return 1;
                }
                unlink(serial_file);
                printf("received %ld bytes; rebooting into TinyBooter\n", length);
                /* The reboot waits (5 s at most) until the program has closed the port, so that
                 * its last ACK is read before the terminal goes. */
                struct pollfd p = { fd, POLLHUP, 0 };
                close(hold);
                poll(&p, 1, 5000);
                return 0;
            }
            free(image);
        }
        fflush(stdout);
    }
}
