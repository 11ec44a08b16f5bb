/*
 * Shows a message in a TMP text for a number of seconds and then blanks it, through one shared
 * instance. A new message cancels the countdown of the previous one.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMP_Text))]
public class console : MonoBehaviour
{
    public static console Instance;
    private TMP_Text _console;
    [SerializeField] public Toggle toggle;

    private void Awake()
    {
        // Only the first instance registers itself and fetches its text component.
        if (Instance == null)
        {
            Instance = this;
            _console = GetComponent<TMP_Text>();
        }
    }

    public void startCountdown(string text = "", float countDown = 5)
    {
        // With no toggle assigned, messages always show. With a toggle, they show only while it is
        // on.
        if (toggle == null || toggle.isOn)
        {
            // Stopping all coroutines first keeps an older countdown from clearing the new text
            // early.
            StopAllCoroutines();
            StartCoroutine(StartCountdown(text, countDown));
        }
        return;
    }

    private IEnumerator StartCountdown(string text, float countdownValue)
    {
        var currCountdownValue = countdownValue;
        _console.text = text;
        // Counts down in one-second steps, so a value of 2.5 waits three seconds (2.5, 1.5, 0.5).
        while (currCountdownValue > 0)
        {
            Debug.Log("Countdown: " + currCountdownValue);
            yield return new WaitForSeconds(1.0f);
            currCountdownValue--;
        }

        _console.text = "";
    }
}
