/* 替身：医保中心客户端动态库 CHSInterfaceYn.dll 的两个被调用函数。
 * Init 记下中心地址；BusinessHandle 把入参以 HTTP POST 发往该地址，并把应答原样拷入 outputData。
 * gcc -shared -fPIC -o libCHSInterfaceYn.so CHSInterfaceYn.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>

#define OUT_SIZE 40960
#define ERR_SIZE 4096

static char center_url[1024];

int Init(const char *fixmedins_code, const char *infosyscode, const char *infosyssign, const char *url, char *errmsg)
{
    if (!url || strncmp(url, "http://", 7) != 0 || strlen(url) >= sizeof center_url) {
        snprintf(errmsg, ERR_SIZE, "中心地址无效:%s", url ? url : "");
        return -1;
    }
    strcpy(center_url, url);
    return 0;
}

int BusinessHandle(const char *fixmedins_code, const char *infosyscode, const char *infosyssign,
                   const char *input, char *output, char *errmsg)
{
    char host[256] = "", port[16] = "80", head[1024], *path, *reply = NULL, *body;
    const char *hp = center_url + 7;
    size_t len = 0, cap = 0, hl;
    struct addrinfo hints = {0}, *ai;
    int fd = -1;
    ssize_t r;

    output[0] = 0;
    if (!center_url[0]) { snprintf(errmsg, ERR_SIZE, "未初始化"); return -1; }
    path = strchr(hp, '/');
    hl = path ? (size_t)(path - hp) : strlen(hp);
    if (hl >= sizeof host) hl = sizeof host - 1;
    memcpy(host, hp, hl);
    host[hl] = 0;
    if (strchr(host, ':')) { snprintf(port, sizeof port, "%s", strchr(host, ':') + 1); *strchr(host, ':') = 0; }
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &ai) == 0) {
        fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (fd >= 0 && connect(fd, ai->ai_addr, ai->ai_addrlen) != 0) { close(fd); fd = -1; }
        freeaddrinfo(ai);
    }
    if (fd < 0) { snprintf(errmsg, ERR_SIZE, "无法连接医保中心:%s", center_url); return -1; }

    snprintf(head, sizeof head, "POST %s HTTP/1.0\r\nHost: %s\r\nContent-Type: application/json\r\n"
             "fixmedins_code: %s\r\ninfosyscode: %s\r\nContent-Length: %zu\r\n\r\n",
             path ? path : "/", host, fixmedins_code, infosyscode, strlen(input));
    if (write(fd, head, strlen(head)) < 0 || write(fd, input, strlen(input)) < 0) {
        close(fd);
        snprintf(errmsg, ERR_SIZE, "发送失败");
        return -1;
    }
    do {
        if (len + 4096 + 1 > cap) reply = realloc(reply, cap = cap * 2 + 8192);
        r = read(fd, reply + len, 4096);
        if (r > 0) len += (size_t)r;
    } while (r > 0);
    close(fd);
    reply[len] = 0;
    body = strstr(reply, "\r\n\r\n");
    if (!body) { free(reply); snprintf(errmsg, ERR_SIZE, "医保中心应答无效"); return -1; }
    snprintf(output, OUT_SIZE, "%s", body + 4);
    free(reply);
    return 0;
}
