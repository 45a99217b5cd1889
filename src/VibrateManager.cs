using UnityEngine;

/// <summary>
/// 手机震动。开关由调用方判断（SoundManager.IsVibrate）。
/// </summary>
public static class VibrateManager
{
    /// <summary>
    /// Time at which the running vibration ends.
    /// </summary>
    private static float vibrateEndTime = -1f;

    /// <summary>
    /// Handheld.Vibrate has no length of its own, so ms is how long a vibration counts as running:
    /// a request during that time is dropped rather than stacking another buzz.
    /// </summary>
    public static void Vibrate(int ms)
    {
        if (Time.time < vibrateEndTime)
        {
            return;
        }

        vibrateEndTime = Time.time + ms / 1000f;
        Handheld.Vibrate();
    }
}
