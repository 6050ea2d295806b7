/* Stand-in for Windows' kernel32.dll: FreeConsole only; there is no console to detach here. */
int FreeConsole(void) { return 1; }
