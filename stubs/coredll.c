/* Stand-in for Windows CE's coredll.dll, built as libcoredll.so by the client's build. The
   client's wake timer presses a key every second while connected, so the handheld does not
   sleep; a desktop has nothing to wake, and the call does nothing. */
void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo)
{
}
