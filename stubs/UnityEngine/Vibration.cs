// Stand-in for the Vibration plug-in (a phone's vibrator): there is no vibrator here; the call is logged.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        UnityEngine.Debug.Log("Vibration: " + milliseconds + " ms (no vibrator here)");
    }
}
