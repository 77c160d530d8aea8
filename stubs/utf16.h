/*
 * Stand-in helper shared by the stubs in this folder: turns the UTF-16
 * strings that Mono marshals for LPWStr and CharSet.Unicode into UTF-8.
 */
#ifndef STUBS_UTF16_H
#define STUBS_UTF16_H

#include <stdint.h>
#include <stdlib.h>

/* Number of 16-bit units before the terminating zero; 0 for NULL. */
static inline size_t utf16_length(const uint16_t *text)
{
    size_t length = 0;
    while (text != NULL && text[length] != 0)
    {
        ++length;
    }

    return length;
}

/* A new UTF-8 copy of text (NULL gives ""); the caller frees it. */
static inline char *utf16_to_utf8(const uint16_t *text)
{
    size_t length = utf16_length(text);
    char *out = malloc(length * 3 + 1);
    char *next = out;
    for (size_t index = 0; index < length; ++index)
    {
        uint32_t unit = text[index];
        if (unit >= 0xD800 && unit < 0xDC00 && text[index + 1] >= 0xDC00 && text[index + 1] < 0xE000)
        {
            unit = 0x10000 + ((unit - 0xD800) << 10) + (text[++index] - 0xDC00);
        }

        if (unit < 0x80)
        {
            *next++ = (char)unit;
        }
        else if (unit < 0x800)
        {
            *next++ = (char)(0xC0 | (unit >> 6));
            *next++ = (char)(0x80 | (unit & 0x3F));
        }
        else if (unit < 0x10000)
        {
            *next++ = (char)(0xE0 | (unit >> 12));
            *next++ = (char)(0x80 | ((unit >> 6) & 0x3F));
            *next++ = (char)(0x80 | (unit & 0x3F));
        }
        else
        {
            *next++ = (char)(0xF0 | (unit >> 18));
            *next++ = (char)(0x80 | ((unit >> 12) & 0x3F));
            *next++ = (char)(0x80 | ((unit >> 6) & 0x3F));
            *next++ = (char)(0x80 | (unit & 0x3F));
        }
    }

    *next = '\0';
    return out;
}

#endif
