using TalviNex;
using UnityEngine;

/// <summary>
/// Lets a graph hold the sleep (before the dream) while something plays out, and let it go on.
/// </summary>
public class SleepPauseSetter : MonoBehaviour
{
    public void PauseSleep()
    {
        if (SleepProcessor.Instance != null)
            SleepProcessor.Instance.StopSleep = true;
    }

    public void ResumeSleep()
    {
        if (SleepProcessor.Instance != null)
            SleepProcessor.Instance.StopSleep = false;
    }
}
