using UnityEngine;

/// <summary>
/// The bunny: eats poop and carrots, plugs fissures in munch mode and dies on any other fissure,
/// and tells the sound, effect, music and score managers what happened.
/// </summary>
public class Player : MonoBehaviour
{
    // INVINCIBLE is munch mode, after eating a carrot
    public enum PlayerState { NORMAL, INVINCIBLE, DEAD }

    // What the player does, for the sound and effect managers
    public enum ActionState { EATING_POOP, EATING_CARROT, DYING }

    // Read by PickUp and FissureAudioController
    public PlayerState CurrentState { get; private set; }

    // Managers told of what the player does
    public SFXManager sfxManager;
    public VFXManager vfxManager;
    public ThemeManager themeManager;
    public ScoreManager scoreManager;

    // Told when a carrot is eaten, so that the next one can come
    public PickUp pickUp;

    // How long munch mode lasts, in seconds
    public float munchTime;
    private float munchTimer;

    // Update is called once per frame
    void Update()
    {
        // Munch mode ends when its time is up
        if (CurrentState == PlayerState.INVINCIBLE)
        {
            munchTimer -= Time.deltaTime;

            if (munchTimer <= 0)
            {
                ChangeState(PlayerState.NORMAL);
            }
        }
    }

    /// <summary>
    /// OnTriggerEnter is called when the Collider other enters the trigger.
    /// What happens depends on the other object's tag.
    /// </summary>
    /// <param name="other">The other Collider involved in this collision.</param>
    private void OnTriggerEnter(Collider other)
    {
        // Once dead nothing more happens
        if (CurrentState == PlayerState.DEAD)
        {
            return;
        }

        switch (other.gameObject.tag)
        {
            case "Poop":
                Eat(other.gameObject, ActionState.EATING_POOP);
                break;

            case "PickUp":
                Eat(other.gameObject, ActionState.EATING_CARROT);
                pickUp.carrotSpawned--;
                munchTimer = munchTime;
                ChangeState(PlayerState.INVINCIBLE);
                break;

            case "Fissure":
                // Munching plugs the fissure, otherwise the bunny falls in
                if (CurrentState == PlayerState.INVINCIBLE)
                {
                    scoreManager.CalculateItemScore("Fissure");
                    Destroy(other.transform.parent.gameObject);
                }
                else
                {
                    sfxManager.Notify(ActionState.DYING);
                    vfxManager.Notify(ActionState.DYING, transform.position, transform.parent.rotation);
                    ChangeState(PlayerState.DEAD);
                    scoreManager.GameOver();
                }
                break;
        }
    }

    /// <summary>
    /// Plays the sound and effect of eating the item, scores it and removes it with its rotator,
    /// as ShrinkManager expects every rotator to hold an item
    /// </summary>
    /// <param name="item">The poop or carrot eaten</param>
    /// <param name="action">The eating action to notify</param>
    private void Eat(GameObject item, ActionState action)
    {
        sfxManager.Notify(action);
        vfxManager.Notify(action, item.transform.position, item.transform.parent.rotation);
        scoreManager.CalculateItemScore(item.tag);
        Destroy(item.transform.parent.gameObject);
    }

    /// <summary>
    /// Sets the state and tells the theme manager, which changes the music
    /// </summary>
    /// <param name="state">The new state</param>
    private void ChangeState(PlayerState state)
    {
        CurrentState = state;
        themeManager.Notify(state);
    }
}
