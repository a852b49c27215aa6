using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UITutorials : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI tutorial;
    [SerializeField] private string text = "";
    [SerializeField] private float displayTime = 5f;
    private bool triggered = false;
    [SerializeField] GameObject deleteMe; // Trigger one time, then delete

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The flag makes the hint fire only once, even if deleteMe is unset.
        if (collision.CompareTag("Player") && !triggered)
        {
            tutorial.text = text;
            // Run on the text, as deleteMe may be this trigger, whose coroutines die with it.
            tutorial.StartCoroutine(DisplayText());
            triggered = true;
            if (deleteMe != null)
            {
                Destroy(deleteMe);
            }
        }
    }

    private IEnumerator DisplayText()
    {
        yield return new WaitForSeconds(displayTime);
        // Clears only if another trigger has not replaced the text meanwhile, so a newer hint
        // keeps its full display time.
        if (tutorial.text == text)
        {
            tutorial.text = "";
        }
    }
}
