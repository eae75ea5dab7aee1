/*
 * Counts up with scaled time while not paused, reporting the elapsed fraction each frame through
 * InCount. On reaching CountTime it resets, fires AfterCount, hides the SpriteRenderers under the
 * first two children of main_image, and stays paused if IsPauseAfterCount is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace game
{
public class TimerAction : MonoBehaviour
{
    [System.Serializable]
    public class UnityEventF : UnityEvent<float>
    {
        // Ничего не надо реализовывать
    }
    public bool IsPause;
    public bool IsPauseAfterCount;
    public float CountTime;
    public UnityEventF AfterStart;
    public UnityEvent AfterCount;
    public UnityEventF InCount;
    private float curentTime = 0;
    public void PlayTimer()
    {
        IsPause = false;
        // Passes the seconds still left, so resuming after a pause reports less than CountTime.
        AfterStart.Invoke(CountTime - curentTime);
    }
    public void PauseTimer()
    {
        IsPause = true;
    }
    public void ResetTimer()
    {
        curentTime = 0;
        InCount.Invoke(0);
    }
    public void StopTimer()
    {
        curentTime = 0;
        IsPause = true;
    }
    private void Update()
    {
        if (IsPause) return;
        curentTime += Time.deltaTime;
        // The fraction can slightly exceed 1 on the final frame: CountTime 2 and elapsed 2.01 give
        // 1.005.
        InCount.Invoke(curentTime / CountTime);
        if (curentTime < CountTime) return;
        curentTime = 0;
        AfterCount.Invoke();
        transform.Find("main_image").GetChild(0).GetComponentInChildren<SpriteRenderer>().enabled = false;
        transform.Find("main_image").GetChild(1).GetComponentInChildren<SpriteRenderer>().enabled = false;
        IsPause = IsPauseAfterCount;
    }
}
}
