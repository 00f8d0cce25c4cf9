/*
 * Keeps a static clock that obstacle scripts read to stay in sync; it advances each physics step
 * while running, resets to zero when a session starts and freezes when it ends.
 */
using UnityEngine;

public class ObstaclesTime : Singleton<ObstaclesTime>
{
    public static float time;
    bool running = true;

    void Start()
    {
        GameManager.OnSessionStarted += StartTime;
        GameManager.OnSessionEnded += StopTime;
    }

    void FixedUpdate()
    {
        if (running)
        {
            time += Time.deltaTime;
        }
    }

    public void StartTime()
    {
        time = 0;
        running = true;
    }

    public void StopTime()
    {
        running = false;
    }
}
