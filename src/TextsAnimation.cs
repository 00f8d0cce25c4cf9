using UnityEngine;
using UnityEngine.UI;

public class TextsAnimation : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private string[] texts = new string[] { ".", "..", "..." };

    int index;
    float timer;
    [SerializeField]
    private float timeSpanDotsAnimation = 0.75f;

    // Start is called before the first frame update
    void Start()
    {
        // Start shows the first entry at once rather than waiting one interval.
        if (texts[0] != null)
        {
            text.text = texts[0];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Timer counts in intervals; at the default 0.75 s the text changes about every 0.75 s and
        // loops through texts.
        timer += Time.deltaTime / timeSpanDotsAnimation;
        if (timer >= 1)
        {
            timer--;
            index = (index + 1) % texts.Length;
            text.text = texts[index];
        }
    }
}
