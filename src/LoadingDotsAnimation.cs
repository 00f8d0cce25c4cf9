/*
 * Appends a cycling row of dots to a Text label: while enabled, FixedUpdate adds a dot every speed
 * seconds, and the count wraps back to none after dotsNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingDotsAnimation : MonoBehaviour
{
    private const string DOT = ".";
    [SerializeField]
    private int dotsNumber;
    [SerializeField]
    private float speed;
    [SerializeField]
    private Text textField;

    string text;
    float timer;
    int numberOfDotsInText;
    bool enable;

    int NumberOfDotsInText
    {
        get => numberOfDotsInText;
        // Setting rebuilds the label from the saved base text; with dotsNumber 3 the sequence is
        // 1, 2, 3, 0, 1.
        set
        {
            numberOfDotsInText = value;
            if(numberOfDotsInText > dotsNumber)
            {
                numberOfDotsInText = 0;
            }

           string dots = string.Empty;
            for(int i = 0; i < numberOfDotsInText; i++)
            {
                dots += DOT;
            }

            if(textField != null)
            {
                textField.text = text + dots;
            }
        }
    }

    /// <summary>
    /// Disabling resets the dots and timer but not enable, so a running animation continues when
    /// re-enabled.
    /// </summary>
    private void OnDisable()
    {
        Restart();
    }

    void FixedUpdate()
    {
        if (textField != null && enable)
        {
            timer += Time.deltaTime;
            // Subtracting speed keeps leftover time, so ticks don't drift with uneven frame times.
            if (timer >= speed)
            {
                timer -= speed;
                NumberOfDotsInText = NumberOfDotsInText + 1;
            }
        }
    }

    private void Restart()
    {
        // The current label becomes the base when the dots are not running; while they run, the
        // base stays, so the dots shown don't join it.
        if (!enable)
            text = textField.text;
        NumberOfDotsInText = 0;
        timer = 0f;
    }

    public void StartAnimation()
    {
        Restart();
        enable = true;
        // Shows one dot at once instead of waiting a full interval.
        NumberOfDotsInText = 1;
    }

    public void StopAnimation()
    {
        Restart();
        enable = false;
    }
}
