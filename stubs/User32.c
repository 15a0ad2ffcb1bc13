/*
 * Stand-in for User32.dll's MessageBeep, which Mono cannot load here.
 * frmMain imports MessageBeep from User32.dll; Mono looks for it as libUser32.so
 * beside RalvoVo.exe, where the build puts this file compiled.
 * It gives the beep plainly: the terminal bell on standard error, and success.
 */
#include <stdio.h>

int MessageBeep(unsigned int beepType)
{
	(void)beepType;
	fputc('\a', stderr);
	fflush(stderr);
	return 1;
}
