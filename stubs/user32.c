/* Stand-in for the three Windows window calls (user32.dll) that the add-in imports;
   TLMPPTAddIn.dll.config maps user32.dll to this library. There are no windows here. */
#include <stdint.h>

intptr_t GetForegroundWindow(void) { return 0; }

int ShowWindowAsync(intptr_t hWnd, int nCmdShow) { return 1; }

int SetForegroundWindow(intptr_t hWnd) { return 1; }
