/*
 * Stand-in for GetPrivateProfileString of Windows' kernel32, on builds that are not on Windows.
 * The build compiles it to libkernel32.so beside Meldaria.exe, where Mono finds it for
 * DllImport("kernel32"). It reads the INI file for real: [section] headers and key=value lines,
 * names compared without regard to case, spaces around names and values trimmed, backslashes in
 * the path taken as separators. It copies the value, or the default, and returns its length.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

static int copy(char *dest, int size, const char *src)
{
    int length = (int)strlen(src);
    if (size <= 0) return 0;
    if (length > size - 1) length = size - 1;
    memcpy(dest, src, length);
    dest[length] = '\0';
    return length;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char path[4096], line[4096], *p;
    int inSection = 0;
    FILE *file;

    snprintf(path, sizeof path, "%s", filePath);
    for (p = path; *p; p++) if (*p == '\\') *p = '/';

    file = fopen(path, "r");
    if (file != NULL) {
        while (fgets(line, sizeof line, file) != NULL) {
            char *s = trim(line), *separator;
            if (*s == '[') {
                separator = strchr(s, ']');
                if (separator != NULL) {
                    *separator = '\0';
                    inSection = strcasecmp(trim(s + 1), section) == 0;
                }
            } else if (inSection && (separator = strchr(s, '=')) != NULL) {
                *separator = '\0';
                if (strcasecmp(trim(s), key) == 0) {
                    fclose(file);
                    return copy(retVal, size, trim(separator + 1));
                }
            }
        }
        fclose(file);
    }
    return copy(retVal, size, def != NULL ? def : "");
}
