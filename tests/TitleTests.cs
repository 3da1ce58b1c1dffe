/*
 * Drives the title scene with Game.Load and Game.Run, which advances time in seconds or frames and
 * can hold a key. The tests then check which objects are active, the audio state, and sound lines
 * captured by Game.Output. Every test reloads the scene first.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void IntroShowsTheRabbitAndPlaysTheMenuMusicOnceAndEscapeQuits()
    {
        Game.Load("title");
        var menu = Game.Get<MainMenuController>("Camera");
        // After two seconds the rabbit and the music are still off. The next two-second run must
        // switch both on and print the menu music cue exactly once.
        Game.Run(2);
        Assert.False(menu.rabbit.activeSelf);
        Assert.False(menu.music.isPlaying);

        var screen = Game.Output(() => Game.Run(2));
        Assert.True(menu.rabbit.activeSelf);
        Assert.True(menu.music.isPlaying);
        Assert.Equal(1, Game.Count(screen, "[sound] MenuMusic"));

        // A single frame with escape held must request quit.
        Game.Run(Game.Frame, "escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TouchingTheCarrotShowsTheTitleAndAnyKeyButEscapeStartsTheGame()
    {
        Game.Load("title");
        var carrot = Game.Get<Carrot>("TitleCarrot");
        var screen = Game.Output(() => Game.Run(3.5f));
        Assert.True(carrot.mainTitle.activeSelf);
        Assert.True(carrot.startButton.activeSelf);
        Assert.True(carrot.transform.Find("carrotPickupEffect2").gameObject.activeSelf);
        Assert.False(carrot.transform.Find("Carrot").gameObject.activeSelf);
        Assert.Equal(1, Game.Count(screen, "[sound] PickUpSound"));
        // Pressing "a" right after the title appears must not start the music yet.
        Game.Run(Game.Frame, "a");
        Assert.False(carrot.music.isPlaying);

        // Within the following 1.5 seconds the start music must play, printed once.
        screen = Game.Output(() => Game.Run(1.5f));
        Assert.True(carrot.music.isPlaying);
        Assert.Equal(1, Game.Count(screen, "[sound] StartMusic"));
        // Escape must leave the title carrot in place, while "a" held for two frames replaces it
        // with the Player.
        Game.Run(Game.Frame, "escape");
        Assert.NotNull(GameObject.Find("TitleCarrot"));

        Game.Run(2 * Game.Frame, "a");
        Assert.Null(GameObject.Find("TitleCarrot"));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void TheCarrotGetsItsSpawnEffectAndThePlanetTurnsWhileTheBunnyRuns()
    {
        Game.Load("title");
        Game.Run(Game.Frame);
        var carrot = Game.Get<CarrotScript>("TitleCarrot");
        var effect = GameObject.Find("CarrotSpawnEffect(Clone)").transform;
        Assert.Equal(carrot.transform.position, effect.position);
        // Expected rotation is the parent's local rotation composed with the Euler offset.
        Assert.Equal(carrot.transform.parent.localRotation * Quaternion.Euler(carrot.carrotRotationOffset), effect.rotation);

        var planet = Game.Get<Animator>("Planet");
        Assert.False(planet.GetCurrentAnimatorStateInfo(0).IsName("worldAnimation_Rotate"));
        Game.Run(3.5f);
        Assert.True(planet.GetCurrentAnimatorStateInfo(0).IsName("worldAnimation_Rotate"));
    }

    [Fact]
    public void FinishedSoundsAndEffectsAreRemoved()
    {
        Game.Load("title");
        // At 3.5 seconds the pickup sound clone exists but the spawn effect is gone. The sound
        // clone must vanish 1.1 seconds later.
        Game.Run(3.5f);
        Assert.NotNull(GameObject.Find("PickUpSound(Clone)"));
        Assert.Null(GameObject.Find("CarrotSpawnEffect(Clone)"));
        Game.Run(1.1f);
        Assert.Null(GameObject.Find("PickUpSound(Clone)"));
    }
}
