/*
 * Plays the main scene through Game and checks its gameplay: poops dropped behind the player,
 * spawns blocked by a collider, carrots, eating poop and dying on fissures, munch mode, the music,
 * the wandering fissure generator, the shrinking world, the score and the cork's bobbing. Most
 * tests stop one or both spawners with a large resetTimer, so that only the items under test
 * appear.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainTests
{
    /// <summary>
    /// Spawned items sit one under each rotator in WorldObjects, as Game.AtPlayer also lays them
    /// out, so the first child of each rotator is the item.
    /// </summary>
    static GameObject[] Tagged(string tag) => GameObject.Find("WorldObjects").transform.Cast<Transform>()
        .Select(rotator => rotator.GetChild(0).gameObject).Where(item => item.tag == tag).ToArray();

    [Fact]
    public void PoopIsDroppedWhereThePlayerWasAfterTheTimerAndTheDelay()
    {
        Game.Load("main");
        // 1000 s keeps fissures from spawning during the test.
        Game.Fissures.resetTimer = 1000;
        var player = GameObject.Find("Player").transform;
        Game.Run(2.4f);
        // At 2.4 s nothing has dropped yet. By 2.6 s one poop has dropped, with a single sound
        // line.
        Assert.Equal(0, Game.Poops.spawnCount);

        var screen = Game.Output(() => Game.Run(0.2f));
        Assert.Equal(1, Game.Poops.spawnCount);
        Assert.Equal(1, Game.Count(screen, "[sound] Pl"));
        var poop = Assert.Single(Tagged("Poop")).transform;
        // The rotator turns the player 30 degrees a second, so after 2.6 s it is at 78 degrees
        // and the poop, dropped half a second after its place was saved, 15 degrees behind
        Assert.True(Vector3.Distance(player.position, new Vector3(0, 5 * MathF.Cos(78 * MathF.PI / 180), 5 * MathF.Sin(78 * MathF.PI / 180))) < 0.01f);
        // A gap of 15 degrees on a sphere of radius 5 is a chord of 2 × 5 × sin 7.5° ≈ 1.305.
        Assert.InRange(Vector3.Distance(player.position, poop.position), 1.2f, 1.4f);
        // The poop stays on the sphere's surface, 5 from the centre.
        Assert.Equal(5, Vector3.Distance(poop.position, new Vector3(0, 0, 0)), 3);
    }

    [Fact]
    public void ASpawnIsSkippedWhileItsPlaceIsTaken()
    {
        Game.Load("main");
        Game.Fissures.resetTimer = 1000;
        // With the rotator stopped, the player stays over the rock at (0, 5, 0), whose collider
        // holds the drop spot taken.
        Game.Get<Rotator>("PlayerSphere").speed = 0;
        var rock = new GameObject("Rock");
        rock.AddComponent<Collider>();
        rock.transform.position = new Vector3(0, 5, 0);
        Game.Run(2.6f);
        Assert.Equal(0, Game.Poops.spawnCount);

        UnityEngine.Object.Destroy(rock);
        Game.Run(2.6f);
        // Once the rock is gone at the end of a frame, the next timer gives one spawn.
        Assert.Equal(1, Game.Poops.spawnCount);
    }

    [Fact]
    public void ACarrotReplacesAPoopAgainAfterItIsEatenButNotWhileMunching()
    {
        Game.Load("main");
        Game.Fissures.resetTimer = 1000;
        var pickUp = Game.Get<PickUp>("PickUpManager");
        (pickUp.timeOffset, pickUp.timeBetweenSpawn, Game.Player.munchTime) = (0, 0.5f, 4);
        Game.Run(3.2f);
        var carrot = Assert.Single(Tagged("PickUp"));
        Assert.Empty(Tagged("Poop"));
        // The carrot took the poop's place, so the poop spawner keeps nothing.
        Assert.Empty(Game.Poops.spawnedItems);

        // Turning the carrot's rotator to the player's rotation puts the carrot under the player.
        carrot.transform.parent.rotation = GameObject.Find("PlayerSphere").transform.rotation;
        Game.Run(3);
        Assert.Equal(Player.PlayerState.INVINCIBLE, Game.Player.CurrentState);
        Assert.Empty(Tagged("PickUp"));
        Assert.Equal(0, pickUp.carrotSpawned);

        // 1.6 s more ends the 4 s munch, and a carrot is spawned again.
        Game.Run(1.6f);
        Assert.Single(Tagged("PickUp"));
    }

    [Fact]
    public void ThePlayerEatsPoopAndDiesOnAFissure()
    {
        Game.Load("main");
        Game.Quiet();
        Game.Run(Game.Frame);
        var poop = Game.AtPlayer(Game.Poops.spawnObject);
        Game.Run(2 * Game.Frame);
        // The poop was destroyed. The second check holds only if its rotator was destroyed too or
        // the poop was detached from it.
        Assert.True(poop == null && poop.transform.parent == null);
        Assert.True(Game.Get<SFXManager>("SFXManager").eatPoop.isPlaying);
        Assert.NotNull(GameObject.Find("EatEffect(Clone)"));
        Assert.Equal("+500", Game.Get<Text>("ScorePopUp").text);

        Game.Die();
        var theme = Game.Get<ThemeManager>("ThemeManager");
        Assert.Equal(Player.PlayerState.DEAD, Game.Player.CurrentState);
        Assert.True(Game.Get<SFXManager>("SFXManager").dying.isPlaying);
        Assert.NotNull(GameObject.Find("DeathEffect(Clone)"));
        Assert.True(theme.deathMusic.isPlaying && !theme.backgroundMusic.isPlaying);
        Assert.True(Game.UI.gameOverPanel.activeSelf);

        // After death a poop at the player is not eaten.
        poop = Game.AtPlayer(Game.Poops.spawnObject);
        Game.Run(2 * Game.Frame);
        Assert.True(poop != null);
    }

    [Fact]
    public void MunchingPlugsFissuresAndWhenItEndsTheMusicGoesOnWhereItPaused()
    {
        Game.Load("main");
        Game.Quiet();
        Game.Player.munchTime = 3;
        Game.Run(1);
        var theme = Game.Get<ThemeManager>("ThemeManager");
        Game.AtPlayer(Game.Get<PickUp>("PickUpManager").carrot);
        Game.Run(2 * Game.Frame);
        Assert.Equal(Player.PlayerState.INVINCIBLE, Game.Player.CurrentState);
        Assert.Equal("MUNCH MODE! +1000", Game.Get<Text>("ScorePopUp").text);
        Assert.True(theme.invincibilityMusic.isPlaying && !theme.backgroundMusic.isPlaying);
        // The background music's place is kept to compare with where it resumes.
        var pausedAt = theme.backgroundMusic.time;

        var fissure = Game.AtPlayer(Game.Fissures.spawnObject);
        Game.Run(2 * Game.Frame);
        Assert.True(fissure == null);
        Assert.Equal("Plugged! +2000", Game.Get<Text>("ScorePopUp").text);
        Assert.Equal(Player.PlayerState.INVINCIBLE, Game.Player.CurrentState);

        Game.Run(3);
        Assert.Equal(Player.PlayerState.NORMAL, Game.Player.CurrentState);
        Assert.False(theme.invincibilityMusic.isPlaying);
        Assert.True(theme.backgroundMusic.isPlaying);
        // About 3 s of munching pass. The music must go on within 0.2 s of where it paused, not
        // from the start.
        Assert.InRange(theme.backgroundMusic.time, pausedAt, pausedAt + 0.2f);
    }

    [Fact]
    public void TheThemeManagerPausesResumesStopsAndRestartsTheBackgroundMusic()
    {
        Game.Load("main");
        Game.Quiet();
        Game.Run(1);
        var theme = Game.Get<ThemeManager>("ThemeManager");
        var music = theme.backgroundMusic;
        theme.PauseMusic();
        var pausedAt = music.time;
        Game.Run(0.5f);
        Assert.False(music.isPlaying);
        theme.UnpauseMusic();
        // About 1 s has played, and unpausing goes on from the paused time.
        Assert.True(music.isPlaying && music.time == pausedAt && pausedAt > 0.9f);
        theme.StopMusic();
        Assert.False(music.isPlaying);
        theme.RestartMusic();
        Assert.True(music.isPlaying && music.time == 0);
    }

    [Fact]
    public void TheGeneratorWandersLeavesFissuresThatFadeInAndJumpsToThePlayerOnPoop()
    {
        Game.Load("main");
        Game.Poops.resetTimer = 1000;
        var wander = Game.Get<Rotator>("FissureSphere");
        // The axis starts along y. Later it must be one of ±x or ±z, which shows that the
        // generator picked a new direction.
        wander.axis = new Vector3(0, 1, 0);
        Game.Run(4.5f);
        var fissure = Assert.Single(Tagged("Fissure")).GetComponent<AudioSource>();
        Assert.True(fissure.isPlaying);
        Assert.InRange(fissure.volume, 0, 0.1f);
        Game.Run(1.5f);
        // The fissure's sound fades in: 0 to 0.1 at 4.5 s, 0.3 to 0.5 a second and a half later.
        Assert.InRange(fissure.volume, 0.3f, 0.5f);
        Assert.Contains(wander.axis, new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) });

        var generator = GameObject.Find("FissureGenerator").transform;
        var poop = UnityEngine.Object.Instantiate(Game.Poops.spawnObject, generator.position, Quaternion.identity);
        Game.Run(Game.Frame);
        // One frame after a poop appears at the generator, it stands where the player is and its
        // sphere turns as the player's does.
        Assert.Equal(GameObject.Find("Player").transform.localPosition, generator.localPosition);
        Assert.Equal(GameObject.Find("PlayerSphere").transform.localRotation, wander.transform.localRotation);

        UnityEngine.Object.Destroy(poop);
        Game.Die();
        Assert.False(fissure.isPlaying);
    }

    [Fact]
    public void TheWorldShrinksOnceFissuresExistWithItemsKeptOnItsSurface()
    {
        Game.Load("main");
        Game.Poops.resetTimer = 1000;
        var shrink = Game.Get<ShrinkManager>("ShrinkManager");
        (shrink.shrinkRate, shrink.minShrinkScale) = (0.06f, 9.9f);
        var world = GameObject.Find("World").transform;
        Game.Run(4.2f);
        Assert.Equal(10, world.localScale.x);

        Game.Run(0.2f);
        var fissure = Assert.Single(Tagged("Fissure")).transform;
        var (scale, height) = (world.localScale.x, fissure.localPosition.y);
        Assert.True(scale < 10);
        Game.Run(0.5f);
        // 0.06 a second for the one fissure, whatever the frame rate
        Assert.InRange(scale - world.localScale.x, 0.0299f, 0.0301f);
        // Items stay on the surface, which sits at half the world's scale, so their height drops
        // by half of the scale's drop, 0.015 here.
        Assert.Equal(height - (scale - world.localScale.x) / 2, fissure.localPosition.y, 3);
        var factor = world.localScale.x / 10;
        // Each part of the fissure is scaled by the world's share of its starting 10.
        Assert.Equal(factor, fissure.localScale.x, 4);
        Assert.Equal(factor, fissure.Find("FissureBirth").localScale.y, 4);
        Assert.Equal(factor, fissure.Find("FissurePing").localScale.z, 4);
        Assert.Equal(factor, fissure.Find("FissureModel").GetChild(1).localScale.x, 4);

        Game.Run(3);
        // The scale may go under 9.9 by up to one frame's shrink per fissure.
        Assert.InRange(world.localScale.x, 9.9f - 0.06f * Game.Frame * Game.Fissures.spawnCount, 9.9f);
    }

    [Fact]
    public void TheScoreGrowsWithTimeOnScreenAsFastAtAnyFrameRateAndItemsAddTheirPoints()
    {
        // The text is "Score: " followed by the number.
        int Shown() => int.Parse(Game.UI.scoreText.text.Substring("Score: ".Length));
        Game.Load("main");
        Game.Quiet();
        for (int i = 0; i < 1500; i++)
            Engine.Step(Game.Frame / 2);
        var at60 = Shown();
        Game.Load("main");
        Game.Quiet();
        Game.Run(20);
        var early = Shown();
        Assert.True(early > 0);
        Game.Run(5);
        Assert.True(Shown() > early);
        Assert.Equal(at60, Shown());

        early = Shown();
        Game.Scores.CalculateItemScore("Poop");
        Game.Scores.CalculateItemScore("Rock");
        Game.Run(Game.Frame);
        // A poop adds 500, and a rock adds nothing beyond this range. The frame's time adds at
        // most 2.
        Assert.InRange(Shown() - early, 500, 502);
    }

    [Fact]
    public void TheCorkBobsWithoutAJumpWhereItsAngleWraps()
    {
        Game.Load("main");
        Game.Quiet();
        var cork = UnityEngine.Object.Instantiate(Game.Get<PickUp>("PickUpManager").carrot).transform.Find("Cork");
        // last starts at 0.1, where the cork starts, so the first frame is not counted as a jump.
        float last = 0.1f, jump = 0, low = 1, high = 0;
        for (int i = 0; i < 240; i++)
        {
            Game.Run(Game.Frame);
            var y = cork.localPosition.y;
            (jump, low, high, last) = (Math.Max(jump, Math.Abs(y - last)), Math.Min(low, y), Math.Max(high, y), y);
        }
        // Over 240 frames (8 s), no single frame moves the cork 0.02 or more, even where its angle
        // wraps.
        Assert.True(jump < 0.02f, $"jump {jump}");
        Assert.InRange(low, 0.1f, 0.11f);
        // The cork bobs between 0.1 and 0.4.
        Assert.InRange(high, 0.39f, 0.4f);
    }
}
