/*
 * Shared UI colours: white and dim grey for enabled and disabled elements, and translucent black
 * and white for timers.
 */
using UnityEngine;

public static class Pointers
{
    public static Color enabledUIColor = new(1f, 1f, 1f, 1f);
    public static Color disabledUIColor = new(0.35f, 0.35f, 0.35f, 1f);
    public static Color normalTimerColor = new(0f, 0f, 0f, 0.6f);
    public static Color timerFlash = new(1f, 1f, 1f, 0.6f);
}
