using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the "title" and "main" scenes from the game's classes, as the editor's scenes would:
/// objects named and tagged as the scripts look them up, fields set as in the inspector, prefabs
/// kept as templates under an inactive holder, and blank placeholders for the art.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Scenes are loaded by these names; the tests load "main".
        Engine.Register("title", TitleScene);
        Engine.Register("main", MainScene);
    }

    /// <summary>
    /// Find and FindGameObjectWithTag check every parent, so an object left active under an
    /// inactive parent is still not found.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent?.transform, false);
        o.SetActive(active);
        return o;
    }

    static AudioSource Sound(string name, float length, bool loop = false, GameObject parent = null)
    {
        var sound = Make(name, parent).AddComponent<AudioSource>();
        sound.clipLength = length;
        sound.loop = loop;
        return sound;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Body(GameObject o, float radius) => o.AddComponent<Collider>().radius = radius;

    static Animator Animation(GameObject o, string state, string nextState = null, float nextAfter = 0)
    {
        var animator = o.AddComponent<Animator>();
        (animator.state, animator.nextState, animator.nextAfter) = (state, nextState, nextAfter);
        return animator;
    }

    static GameObject Effect(string name, GameObject parent, float duration)
    {
        var effect = Make(name, parent);
        effect.AddComponent<ParticleSystem>().duration = duration;
        effect.AddComponent<ParticleSystemAutoDestroy>();
        return effect;
    }

    static void TitleScene()
    {
        // Only the holder is inactive. A clone from Instantiate gets no parent and so comes out
        // active, while Find and FindGameObjectWithTag never return the template itself.
        var prefabs = Make("Prefabs", active: false);
        var pickUpSound = Make("PickUpSound", prefabs);
        var source = pickUpSound.AddComponent<AudioSource>();
        source.playOnAwake = true;
        pickUpSound.AddComponent<AudioSourceAutoDestroy>();

        // Inactive at load and handed to the menu controller; it starts at the carrot's (0, 5, 0).
        var rabbit = Make("Rabbit", active: false);
        rabbit.transform.position = new Vector3(0, 5, 0);
        Animation(rabbit, "Run");
        rabbit.AddComponent<Bunny>();
        Body(rabbit, 0.5f);

        var camera = Make("Camera");
        Animation(camera, "cameraAnimationIntro", "cameraAnimationIdle", 3);
        var menu = camera.AddComponent<MainMenuController>();
        menu.rabbit = rabbit;
        menu.music = Sound("MenuMusic", 30, true);

        // The carrot waits on the planet where the rabbit appears
        var planet = Make("Planet");
        Animation(planet, "worldAnimation_Idle");
        var carrot = Make("TitleCarrot", planet);
        carrot.transform.position = new Vector3(0, 5, 0);
        Body(carrot, 0.5f);
        Make("carrotPickupEffect2", carrot, active: false).AddComponent<ParticleSystem>().duration = 2;
        Make("Carrot", carrot);
        var carrotScript = carrot.AddComponent<CarrotScript>();
        carrotScript.carrotSpawnEffect = Effect("CarrotSpawnEffect", prefabs, 1);
        carrotScript.carrotRotationOffset = new Vector3(-90, 0, 0);

        var title = carrot.AddComponent<Carrot>();
        // Label makes its object active, so the title and the prompt are each switched off right
        // after.
        title.mainTitle = Label("MainTitle", null, "~ TITLE ~").gameObject;
        title.mainTitle.SetActive(false);
        title.startButton = Label("StartButton", null, "Press any key to start (Escape quits)").gameObject;
        title.startButton.SetActive(false);
        Animation(title.startButton, "Appear", "Blink", 1);
        title.pickUpSound = pickUpSound;
        title.music = Sound("StartMusic", 5);
    }

    static void MainScene()
    {
        var prefabs = Make("Prefabs", active: false);
        var rotator = Make("Rotator", prefabs);
        rotator.AddComponent<Rotator>();
        // Clones keep the template's tag and its children.
        var poop = Make("Poop", prefabs, "Poop");
        Body(poop, 0.3f);
        var carrot = Make("CarrotPickUp", prefabs, "PickUp");
        Body(carrot, 0.4f);
        // As a child of the template, the cork comes with every carrot clone, with heights 0.1 to
        // 0.4.
        var cork = Make("Cork", carrot).AddComponent<Cork>();
        (cork.minHeight, cork.maxHeight, cork.speed) = (0.1f, 0.4f, 2.5f);

        var fissure = Make("Fissure", prefabs, "Fissure");
        Body(fissure, 0.3f);
        // Component fields are copied to each clone, so every spawned fissure gets its own
        // looping, play-on-awake crackle.
        var crackle = fissure.AddComponent<AudioSource>();
        (crackle.clipLength, crackle.loop, crackle.playOnAwake) = (4, true, true);
        var fade = fissure.AddComponent<FissureAudioController>();
        (fade.maxVolume, fade.timeToMaxVolume) = (0.8f, 3);
        // Each child carries its own name as its tag, and every clone keeps it.
        Make("FissureBirth", fissure, "FissureBirth");
        Make("FissurePing", fissure, "FissurePing");
        var model = Make("FissureModel", fissure, "FissureModel");
        Make("Mesh", model);
        Make("Particles", model);

        var scoreEntry = Make("ScoreEntry", prefabs);
        Label("Rank", scoreEntry);
        Label("Score", scoreEntry);

        // The planet's surface is at half its scale; the player and the fissure generator ride
        // spheres that turn with it and shrink with it
        var world = Make("World");
        // A scale of 10 with the surface at local height 0.5 puts the player and the generator 5
        // units from the centre at this scale.
        world.transform.localScale = new Vector3(10, 10, 10);
        var playerSphere = Make("PlayerSphere", world).AddComponent<Rotator>();
        (playerSphere.axis, playerSphere.speed) = (new Vector3(1, 0, 0), 30);
        var player = Make("Player", playerSphere.gameObject, "Player");
        player.transform.localPosition = new Vector3(0, 0.5f, 0);
        Body(player, 0.03f);
        var fissureSphere = Make("FissureSphere", world);
        // Turned 90° about z, this sphere's own x axis lies along the world's y axis; it turns at
        // 10 against the player sphere's 30.
        fissureSphere.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        var wander = fissureSphere.AddComponent<Rotator>();
        (wander.axis, wander.speed) = (new Vector3(1, 0, 0), 10);
        var generator = Make("FissureGenerator", fissureSphere);
        generator.transform.localPosition = new Vector3(0, 0.5f, 0);
        Body(generator, 0.03f);
        var generatorScript = generator.AddComponent<FissureGenerator>();
        (generatorScript.movementTimer, generatorScript.player) = (4, player.transform);
        // One holder shared by both spawn managers and the shrink manager.
        var worldObjects = Make("WorldObjects");

        // The two spawn managers differ only in source, template, sounds and timers: poops from
        // the player at 2 and 0.5, fissures from the generator at 4 and 0.3.
        var poops = Make("PoopManager").AddComponent<SpawnManager>();
        (poops.location, poops.world, poops.worldObjects, poops.spawnObject, poops.rotator) = (player.transform, world, worldObjects, poop, rotator);
        poops.soundEffects = new[] { Sound("Plop", 0.3f), Sound("Plip", 0.3f) };
        (poops.resetTimer, poops.offsetTimer) = (2, 0.5f);
        var fissures = Make("FissureManager").AddComponent<SpawnManager>();
        (fissures.location, fissures.world, fissures.worldObjects, fissures.spawnObject, fissures.rotator) = (generator.transform, world, worldObjects, fissure, rotator);
        fissures.soundEffects = new[] { Sound("Crack", 0.5f) };
        (fissures.resetTimer, fissures.offsetTimer) = (4, 0.3f);

        var pickUp = Make("PickUpManager").AddComponent<PickUp>();
        (pickUp.carrot, pickUp.timeOffset, pickUp.timeBetweenSpawn) = (carrot, 3, 2);
        var shrink = Make("ShrinkManager").AddComponent<ShrinkManager>();
        (shrink.worldObjects, shrink.world, shrink.fissurePrefab) = (worldObjects, world, fissure);
        (shrink.shrinkRate, shrink.minShrinkScale) = (0.006f, 6);
        // Vector3 is a struct, so the three fields get equal but separate values.
        shrink.birthStartScale = shrink.pingStartScale = shrink.fissureModelParticleScale = new Vector3(1, 1, 1);

        var sfx = Make("SFXManager").AddComponent<SFXManager>();
        (sfx.eatPoop, sfx.eatCarrot, sfx.dying) = (Sound("EatPoop", 0.5f), Sound("EatCarrot", 0.5f), Sound("Dying", 2));
        var vfx = Make("VFXManager").AddComponent<VFXManager>();
        (vfx.eatEffect, vfx.deathEffect) = (Effect("EatEffect", prefabs, 0.5f), Effect("DeathEffect", prefabs, 2));
        var theme = Make("ThemeManager").AddComponent<ThemeManager>();
        theme.backgroundMusic = Sound("BackgroundMusic", 60, true);
        theme.invincibilityMusic = Sound("MunchMusic", 20, true);
        theme.deathMusic = Sound("DeathMusic", 5);

        // The game-over panel starts hidden. Inside it, name entry, the high-score table and the
        // restart button are off too, and the new-high-score text is disabled, so opening the
        // panel shows only the two score texts and Loading.
        var canvas = Make("Canvas");
        var ui = canvas.AddComponent<UIManager>();
        ui.scoreText = Label("ScoreText", canvas);
        var popUp = Label("ScorePopUp", canvas);
        popUp.enabled = false;
        popUp.gameObject.AddComponent<PopUpManager>();
        ui.gameOverPanel = Make("GameOverPanel", canvas, active: false);
        ui.gameOverText = Label("GameOverText", ui.gameOverPanel, "GAME OVER");
        ui.playerScoreText = Label("PlayerScore", ui.gameOverPanel);
        ui.newHighscoreText = Label("NewHighscore", ui.gameOverPanel, "NEW HIGH SCORE!");
        ui.newHighscoreText.enabled = false;
        ui.loading = Label("Loading", ui.gameOverPanel, "Loading...").gameObject;
        ui.highScoreUI = Make("HighScoreUI", ui.gameOverPanel, active: false);
        ui.highScoreContainer = Make("HighScoreContainer", ui.highScoreUI);
        ui.scoreEntryPrefab = scoreEntry;
        ui.nameEntry = Make("NameEntry", ui.gameOverPanel, active: false);
        Label("Prompt", ui.nameEntry, "Type your name and press Enter:");
        var input = Make("InputField", ui.nameEntry).AddComponent<InputField>();
        input.textComponent = Label("Text", input.gameObject);
        ui.confirmNameButton = Make("ConfirmName", ui.nameEntry).AddComponent<Button>();
        ui.restartButton = Make("RestartButton", ui.gameOverPanel, active: false).AddComponent<Button>();
        Label("RestartLabel", ui.restartButton.gameObject, "Press Enter to restart");

        var scores = Make("ScoreManager").AddComponent<ScoreManager>();
        (scores.world, scores.canvas, scores.scorePopUp) = (world, canvas, popUp.gameObject);
        var bunny = player.AddComponent<Player>();
        (bunny.sfxManager, bunny.vfxManager, bunny.themeManager, bunny.scoreManager) = (sfx, vfx, theme, scores);
        (bunny.pickUp, bunny.munchTime) = (pickUp, 12);
        Make("EventSystem").AddComponent<EventSystem>();
    }
}
