using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public GameObject box;      //Panel shown and hidden (child of this object)
    public Text text;           //Text of the message
    public float duration;      //Seconds before the box hides itself, 0 keeps it until Hide

    Coroutine c;

    public void Show(string message)
    {
        text.text = message;
        box.SetActive(true);

        if (c != null)
        {
            StopCoroutine(c);
        }
        if (duration > 0)
        {
            c = StartCoroutine(WaitAndHide());
        }
    }

    public void Hide()
    {
        box.SetActive(false);
    }

    /// <summary>
    /// Called when a message is shown;
    /// Waits for duration to pass (unscaled, so also when paused) and then hides the box
    /// </summary>
    IEnumerator WaitAndHide()
    {
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            yield return null;
        }
        Hide();
    }
}
