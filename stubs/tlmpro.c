/* Stand-in for the desktop timeline application: it says it started and runs until it is closed. */
#include <stdio.h>
#include <unistd.h>

int main(void)
{
    printf("timeline application started\n");
    fflush(stdout);
    for (;;)
        pause();
}
