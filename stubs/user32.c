/* Stand-in for Windows' user32.dll, with only ShowWindow. A child here has no console window
   (Mono gives MainWindowHandle 0), so it reports the window hidden. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    return 1;
}
