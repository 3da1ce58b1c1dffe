using UnityEngine;

/// <summary>
/// Moves the cork up and down between minHeight and maxHeight on a cosine wave.
/// </summary>
public class Cork : MonoBehaviour
{

    // Variables that determine the max height, min height, and speed at which the popup moves back and forth
    // in relationship with the carrot pick up item
    public float minHeight;
    public float maxHeight;
    public float speed;

    // The current angle at which the cork is relative to where it should be placed
    private float currAngle;
    
    // Start is called before the first frame update
    void Start()
    {
        // Starting place of the popup is at the min height specified in the inspector when the popup is spawned
        transform.localPosition = new Vector3(transform.localPosition.x,
                                              minHeight,
                                              transform.localPosition.z);

        // Default starting angle is 0 relative to the carrot
        currAngle = 0f;
    }

    // Update is called once per frame
    void Update()
    {

        // Adds to current angle the time of the update frame delta 
        currAngle += Time.deltaTime;

        // Wraps the value where the wave repeats, at 2 pi / speed, to not waste memory with overly
        // large floats and to keep the wave without a jump
        if (currAngle >= 2 * Mathf.PI / speed)
        {
            currAngle -= 2 * Mathf.PI / speed;
        }

        // New height for the cork calculated with the current angle
        transform.localPosition = new Vector3(transform.localPosition.x,
                                              NewHeight(),
                                              transform.localPosition.z);
    }

    /// <summary>
    /// Method that calculates and returns the new height for the cork to be displayed in place with the carrot
    /// </summary>
    /// <returns>The new height for the pick up cork (float)</returns>
    private float NewHeight()
    {
        // -cos goes from -1 to 1 and maps to 0..1, so at angle 0 the cork sits at minHeight, and
        // at angle pi / speed it reaches maxHeight.
        return Mathf.Lerp(minHeight, maxHeight, Mathf.InverseLerp(-1, 1, -Mathf.Cos(currAngle * speed)));
    }
}
