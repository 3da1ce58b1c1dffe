using UnityEngine;

/// <summary>
/// Plays the sound that matches a player action.
/// </summary>
public class SFXManager : MonoBehaviour
{
    public AudioSource eatPoop;
    public AudioSource eatCarrot;
    public AudioSource dying;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Sound will be played depending on the passed in parameter and collision with object.
    /// </summary>
    /// <param name="action">Different action events are received to determine the sound played.</param>
    public void Notify(Player.ActionState action)
    {
        // Actions with no case here play nothing.
        switch (action)
        {
            // Sound is played when the act of pooping and eating the poop is done
            case Player.ActionState.EATING_POOP:
                eatPoop.Play();
                break;
            // Sound is played when the act of eating the pick up is done
            case Player.ActionState.EATING_CARROT:
                eatCarrot.Play();
                break;
            // Sound is only played when player dies when zero lives remaining
            case Player.ActionState.DYING:
                dying.Play();
                break;
        }
    }
}
