/*
 * Singleton with a timer value and an active flag. StartTimer zeroes the value and sets the flag,
 * and EndTimer clears the flag. The instance is assigned in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerUmit : MonoBehaviour
{
    private bool timerActive;
    private float timer;

    public Text timerTxt;

    public static TimerUmit instance;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void StartTimer()
    {
        timer = 0;
        timerActive = true;
    }

    public void EndTimer()
    {
        timerActive = false;
    }
}
