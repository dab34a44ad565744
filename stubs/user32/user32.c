/* Stand-in for the two calls of user32 (the OS's window list) that the add-in makes:
   FindWindow and GetForegroundWindow. The host registers its windows here. */
#include <string.h>

static char classes[16][64];
static int windows[16];
static int count;

/* The host registers a window handle under its window class. */
void RegisterWindow(const char* className, int hwnd)
{
	strncpy(classes[count], className, 63);
	windows[count++] = hwnd;
}

/* The window registered under that class, else 0 (the window name is not looked at). */
int FindWindow(const char* className, const char* windowName)
{
	int i;
	for (i = 0; i < count; i++)
		if (className != NULL && strcmp(classes[i], className) == 0)
			return windows[i];
	return 0;
}

/* The window registered last, else 0. */
int GetForegroundWindow(void)
{
	return count == 0 ? 0 : windows[count - 1];
}
