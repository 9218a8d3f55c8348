/* Stand-in for Windows' sound device (winmm.DLL), which no Linux machine has.
   It plays nothing: it says on stderr which file sonido.Play asked for. */
#include <stdio.h>

int PlaySound(const char *sound, void *module, int flags)
{
    FILE *archivo = fopen(sound, "rb");
    if (archivo == NULL)
    {
        fprintf(stderr, "PlaySound: cannot open %s\n", sound);
        return 0;
    }
    fclose(archivo);
    fprintf(stderr, "PlaySound: %s\n", sound);
    return 1;
}
