/*
 * Stand-in for the Windows multimedia timer API (winmm.dll) that 002 LANTEVIO calls around its
 * short sleeps. Timer resolution is not a setting on this platform, so both calls only report
 * success (TIMERR_NOERROR).
 */
#include <stdint.h>

uint32_t timeBeginPeriod(uint32_t period)
{
    (void)period;
    return 0;
}

uint32_t timeEndPeriod(uint32_t period)
{
    (void)period;
    return 0;
}
