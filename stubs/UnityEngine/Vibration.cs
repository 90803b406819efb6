// Stand-in for the Vibration plug-in (a phone's vibrator): there is no vibrator here; it counts the calls.
public static class Vibration
{
    public static int Count { get; private set; }

    public static void Vibrate(long milliseconds)
    {
        Count++;
        UnityEngine.Debug.Log("Vibration: " + milliseconds + " ms (no vibrator here)");
    }
}
