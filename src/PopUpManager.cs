using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives one score popup on this object's Text; a new popup replaces any that is still running.
/// </summary>
public class PopUpManager : MonoBehaviour
{
    // Coroutine to control all amount of time between function calls
    Coroutine current;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Calls coroutine to play score popup text
    /// </summary>
    /// <param name="collideWith">The type of object the player collided with</param>
    /// <param name="itemScore">The score value to be displayed</param>
    public void DisplayPopUp(string collideWith, int itemScore)
    {
        // Stops coroutine if already started so that they don't overlap and cause erratic behavior
        if (current != null)
            StopCoroutine(current);

        // Saves current coroutine to access later if needed
        current = StartCoroutine(TransitionScore(this.gameObject, collideWith, itemScore));
    }

    /// <summary>
    /// Coroutine to display gameObject text and move it across the screen smoothly
    /// </summary>
    /// <param name="scorePopup">Object containing the Text component</param>
    /// <param name="collideWith">The type of object the player collided with</param>
    /// <param name="itemScore">The score value to be displayed</param>
    /// <returns></returns>
    IEnumerator TransitionScore(GameObject scorePopup, string collideWith, int itemScore)
    {
        // t runs from 0 to 1; at a factor of 2 per second the rise lasts about 0.5 s, e.g. 30
        // frames at 60 fps.
        float t = 0;

        // Default y position of the object is 0
        Vector2 startingPos = Vector2.zero;

        // So that in Unity Inspector gameObject is returned back to its original position
        scorePopup.transform.localPosition = startingPos;

        // Grabs the text component attached to this gameObject
        Text scorePopupText = scorePopup.GetComponent<Text>();

        // Sets object to visible
        scorePopupText.enabled = true;

        // Display text is dependent on what item was collided with
        if (collideWith.Equals("Fissure"))
        {
            scorePopupText.text = "Plugged! +" + itemScore;
        }
        else if (collideWith.Equals("PickUp"))
        {
            scorePopupText.text = "MUNCH MODE! +" + itemScore;
        }
        else
        {
            // Used for any tag other than "Fissure" and "PickUp", e.g. "Poop" shows "+500".
            scorePopupText.text = "+" + itemScore;
        }

        // Move the text up over time
        while (t < 1)
        {
            // Time delta of current frame. Multiplied by speed
            t += Time.deltaTime * 2;

            // Interpolates between 2 vectors by time value. Dictates how popup moves along the screen
            scorePopup.transform.localPosition = Vector2.Lerp(startingPos, new Vector2(0, 20), t);

            yield return 0;
        }

        // Sets object to invisible
        scorePopup.GetComponent<Text>().enabled = false;

        // Cleared so the next DisplayPopUp does not try to stop a coroutine that has finished.
        current = null;
    }
}
