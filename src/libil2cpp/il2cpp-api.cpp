#include <cstdio>
#include "il2cpp-api.h"

int32_t s[1 << 16];
int sp;

// Console.WriteLine(int)
void System_Console_WriteLine()
{
    printf("%d\n", s[--sp]);
}
