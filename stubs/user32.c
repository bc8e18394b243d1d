/* Stand-in for Windows' user32 under Mono: there is no Windows keyboard input or window switcher
 * here, so keybd_event only tells on standard error which key it would press or release. */
#include <stdio.h>

void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo) {
	fprintf(stderr, "keybd_event: key %d %s\n", bVk, (dwFlags & 2) ? "up" : "down");
}
