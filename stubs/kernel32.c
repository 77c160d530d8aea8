/*
 * Stand-in for kernel32.dll, the one Windows call that Hosting.Logger makes:
 * LoadLibraryW loads a library by its UTF-16 path, here through dlopen().
 * Mono looks the DllImport "kernel32" up as libkernel32.so.
 */
#include <dlfcn.h>
#include "utf16.h"

/* The library's handle, or NULL when it cannot be loaded. */
void *LoadLibraryW(const uint16_t *fileModule)
{
    char *path = utf16_to_utf8(fileModule);
    void *module = dlopen(path, RTLD_NOW);
    free(path);
    return module;
}
