using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in keeps one scene and one clock for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the levels as the start does and plays them with its commands.</summary>
static class Play
{
    /// <summary>
    /// Single throws when no object or more than one object carries the name, so a missing or
    /// duplicated object fails the test at once instead of being read by mistake.
    /// </summary>
    public static GameObject Obj(string name) => Session.Named(name).Single();
    public static T Get<T>(string name) => Obj(name).GetComponent<T>();
    /// <summary>
    /// Each access looks the object up again, so after a scene load these read the objects of the
    /// current scene and not destroyed ones.
    /// </summary>
    public static PlayerMovement Cat => Get<PlayerMovement>("Player");
    public static GameManager Manager => Get<GameManager>("GameManager");
    public static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    /// <summary>
    /// Runs the commands in order on the given session and hands the session back, so a test can go
    /// on from the same state with s.Do or another Run.
    /// </summary>
    public static Session Run(Session s, params string[] commands)
    {
        foreach (string c in commands) { s.Do(c); }
        return s;
    }

    /// <summary>Level1 through the menu and the tutorial to stage 2.</summary>
    public static Session AtStage2() => Run(new Session(), "send GameManager Stage1", "wait 4.5", "move 0 1", "wait 5.1", "move 0 0", "press Dash");
}

public class JobTests
{
    [Fact]
    public void MainMenuOpensLevel1AndPlayStartsTheTutorial()
    {
        // Pause is pressed while the main menu is up; the asserts show that this opens no pause
        // menu and leaves timeScale at 1.
        var s = Play.Run(new Session(), "press Pause");
        Assert.True(Play.Obj("MainMenu").activeSelf);
        Assert.False(Play.Obj("Player").activeSelf);
        Assert.True(Play.Manager.mainMusic.isPlaying);
        Assert.False(Play.Obj("PauseMenu").activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Stage1 is reached by sending the message straight to the GameManager object, not through
        // input.
        s.Do("send GameManager Stage1");
        Assert.False(Play.Obj("MainMenu").activeSelf);
        Assert.True(Play.Obj("Player").activeSelf);
        Assert.True(Play.Obj("Tutorial").activeSelf);
    }

    [Fact]
    public void TutorialWaitsForMoveThenDashAndEntersStage2()
    {
        var s = Play.Run(new Session(), "send GameManager Stage1", "wait 4.5");
        Assert.True(Play.Obj("Guide").activeSelf);
        // anchoredPosition is a plain stored value in the stub, so this reads only what game code
        // has written to it, not a position derived from the transform.
        Assert.True(((RectTransform)Play.Obj("Guide").transform).anchoredPosition.y < -900);
        Play.Run(s, "move 0 1", "wait 5.1");
        Assert.False(Play.Obj("Guide").activeSelf);
        Assert.True(Play.Obj("DashHint").activeSelf);
        // Moving alone leaves the stage at 1; it becomes 2 only on the Dash press below.
        Assert.Equal(1, Play.Manager.stage);

        s.Do("press Dash");
        Assert.Equal(2, Play.Manager.stage);
        Assert.True(Play.Obj("JumpPrompt").activeSelf && Play.Obj("HUD").activeSelf && Play.Obj("Life1").activeSelf);
        Assert.True(Play.Manager.chestAttack.active && Play.Manager.tentacle.active);
        Assert.False(Play.Obj("Tutorial").activeSelf);
    }

    [Fact]
    public void MovingTheCatSetsTheAnimatorGroundAndJumps()
    {
        var s = Play.Run(Play.AtStage2(), "move 0 1");
        var animator = Play.Get<Animator>("Player");
        Assert.True(animator.GetBool("isWalking"));
        Assert.True(animator.GetFloat("velocity") > 0);
        Assert.False(Play.Cat.body.useGravity);

        Play.Run(s, "move 0 0", "goto JumpPrompt", "turn 0");
        // At JumpPrompt facing turn 0, canJump is 1 and the prompt text shows; Jump and then Dash
        // set the jump1 and jump3 animator flags in turn.
        Assert.Equal(1, Play.Cat.canJump);
        Assert.True(Play.Obj("JumpPromptText").activeSelf);
        s.Do("press Jump");
        Assert.True(animator.GetBool("jump1"));
        s.Do("press Dash");
        Assert.True(animator.GetBool("jump3"));

        Play.Run(s, "goto 0 -1", "press Dash", "send Player DisableCollision");
        // DisableCollision makes the body kinematic and drops canJump to 0, and EnableCollision
        // makes the body dynamic again.
        Assert.True(Play.Cat.body.isKinematic);
        Assert.Equal(0, Play.Cat.canJump);
        s.Do("send Player EnableCollision");
        Assert.False(Play.Cat.body.isKinematic);
        s.Do("send Player PlayWalk");
        Assert.Equal("walk", Play.Cat.audio.lastStarted.name);
    }

    [Fact]
    public void InteractCarriesTheBoxAndDropsItWhereItIs()
    {
        var s = Play.Run(new Session(), "send GameManager Stage1", "goto Box", "press Interact", "goto 0 -5");
        Transform box = Play.Obj("Box").transform;
        Assert.True(Play.Cat.holding);
        // The third argument is xUnit's decimal precision, so both values are rounded to three
        // places before they are compared.
        Assert.Equal(Play.Cat.holdPoint.position.z, box.position.z, 3);
        // While the box is carried its collider is off, so it makes no contacts of its own.
        Assert.False(box.GetComponent<Collider>().enabled);

        s.Do("press Interact");
        Assert.False(Play.Cat.holding);
        Assert.Null(box.parent);
        Assert.True(box.GetComponent<Collider>().enabled);
        Assert.True(box.GetComponent<Rigidbody>().useGravity && !box.GetComponent<Rigidbody>().isKinematic);
        // After the drop the box has no parent, its body is dynamic with gravity again, and it
        // stays at z -4.4 by the cat at z -5 instead of going back to where it was picked up.
        Assert.Equal(-4.4f, box.position.z, 3);
    }

    [Fact]
    public void ThreeLivesAdvanceTheStagesAndLoadLevel2WithTheDeaths()
    {
        var s = Play.Run(Play.AtStage2(), "send GameManager Stage2 true", "goto Life1");
        // Each life advances the stage by one: Life1 gives stage 3 and swaps the chest attack for
        // the axe, and Life2 gives stage 4 and stops the axe.
        Assert.Equal(3, Play.Manager.stage);
        Assert.Equal("1", Play.Text("LivesCollected"));
        Assert.True(Play.Obj("Life1Popup").activeSelf);
        Assert.True(!Play.Manager.chestAttack.active && Play.Manager.axeAttack.active);
        s.Do("goto Life2");
        Assert.Equal(4, Play.Manager.stage);
        Assert.False(Play.Manager.axeAttack.active);
        s.Do("goto Life3");
        Assert.Equal("3", Play.Text("LivesCollected"));

        // The move to Level2 falls due between 4.8 and 5.1 seconds after the third life: at 4.8
        // the scene is still Level1, and after 0.3 more it is Level2. A requested scene loads only
        // when the next frame begins, so the check follows a further wait.
        s.Do("wait 4.8");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        s.Do("wait 0.3");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
    }

    [Fact]
    public void EachTrapKillsTheCat()
    {
        // Standing still for 5.1 seconds at stage 2 lets the chest attack kill the cat: the death
        // menu shows, the player is hidden, the music stops and the attack goes inactive.
        var s = Play.Run(Play.AtStage2(), "wait 5.1");
        Assert.True(Play.Obj("DeathMenu").activeSelf);
        Assert.False(Play.Obj("Player").activeSelf);
        Assert.False(Play.Manager.mainMusic.isPlaying);
        Assert.False(Play.Manager.chestAttack.active);

        // Each trap is tried after a retry through Stage2 with true, which closes the death menu,
        // as the retry test shows.
        Play.Run(s, "send GameManager Stage2 true", "goto KillBox");
        Assert.True(Play.Obj("DeathMenu").activeSelf);

        Play.Run(s, "send GameManager Stage2 true", "goto Tentacle");
        Assert.True(Play.Get<Animator>("Tentacle").GetBool("attack"));

        // Life1 first moves the game to stage 3, where the axe attack is active; the Light
        // intensity of 15 and the death menu show that the axe struck at that spot.
        Play.Run(s, "goto Life1", "goto 8 -6", "wait 1.5");
        Assert.True(Play.Obj("Axe").GetComponent<Light>().intensity == 15);
        Assert.True(Play.Obj("DeathMenu").activeSelf);
    }

    [Fact]
    public void RetryCountsTheDeathAndResetsTheRunRestartAndLeaveEndIt()
    {
        var s = Play.Run(Play.AtStage2(), "goto Life1", "goto KillBox", "send GameManager Stage2 true");
        Assert.Equal("1", Play.Text("DeathCounter"));
        Assert.Equal("0", Play.Text("LivesCollected"));
        Assert.False(Play.Obj("DeathMenu").activeSelf);
        // The cat is back at its start x; the three-place precision absorbs float error in the
        // stored value.
        Assert.Equal(-2.0976164f, Play.Cat.transform.position.x, 3);
        Assert.Equal(Vector3.zero.ToString(), Play.Cat.body.velocity.ToString());
        // The chest attack restarts with its timer near zero and is active again, and of the lives
        // only the first is shown.
        Assert.True(Play.Manager.chestAttack.timer < 0.1f && Play.Manager.chestAttack.active);
        Assert.True(Play.Obj("Life1").activeSelf && !Play.Obj("Life2").activeSelf);

        // The wait lets the load requested by Restart take place, since a scene loads only when
        // the next frame begins.
        Play.Run(s, "send GameManager Restart", "wait 0.1");
        Assert.Equal(0, Play.Manager.stage);
        Assert.True(Play.Obj("MainMenu").activeSelf);
        s.Do("send GameManager Quit");
        // Quit reloads Level1, as the session output shows, without ending the session; only Leave
        // sets quit.
        Assert.Contains("== Level1", s.Output);
        Assert.False(s.quit);
        s.Do("send GameManager Leave");
        Assert.True(s.quit);
    }

    [Fact]
    public void PauseFreezesTimeInBothLevels()
    {
        var s = Play.Run(new Session(), "send GameManager Stage1", "press Pause");
        Assert.True(Play.Obj("PauseMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        float y = ((RectTransform)Play.Obj("Guide").transform).anchoredPosition.y;
        // At timeScale 0 a one-second wait gives deltaTime 0 in the stub, so elapsed time stands
        // still, FixedUpdate is skipped and the guide does not move.
        s.Do("wait 1");
        Assert.Equal(y, ((RectTransform)Play.Obj("Guide").transform).anchoredPosition.y);
        s.Do("press Pause");
        Assert.False(Play.Obj("PauseMenu").activeSelf);
        Assert.Equal(1, Time.timeScale);

        // On Level2 the pause is pressed at the cauldron, which otherwise shows LoseScreen within
        // 1.1 seconds; while paused, two real seconds add nothing to elapsed time, so no coroutine
        // waiting on it resumes.
        s = Play.Run(new Session("Level2"), "goto Cauldron", "press Pause", "wait 2");
        Assert.True(Play.Obj("PauseMenu").activeSelf);
        Assert.False(Play.Obj("LoseScreen").activeSelf);
    }

    [Fact]
    public void CauldronTakesTheListedIngredientsThenTheLifeWins()
    {
        var s = new Session("Level2");
        // The stored death count is set before the reload so that Level2 reads it as it builds; it
        // shows as 2 on the win screen and rises to 3 on the loss below.
        PlayerPrefs.SetInt("deaths", 2);
        Play.Run(s, "send Cauldron Reload", "wait 0.1");
        foreach (string name in new[] { "Frog", "Mushroom", "Eyeball" })
        {
            // Each ingredient is picked up, carried to 0 1 and let go with a second Interact, and
            // the short wait gives the cauldron a frame to take it.
            Play.Run(s, "goto " + name, "press Interact", "goto 0 1", "press Interact", "wait 0.1");
        }
        Assert.Empty(Play.Get<Level2Manager>("Cauldron").ingredients.Except(new[] { "fhzrleo" }));
        // The cauldron's sound starts once for each ingredient taken in; after the third, the
        // contents are hidden, the Life appears and the cauldron's collider is turned off.
        Assert.Equal(3, Play.Get<AudioSource>("Cauldron").starts);
        Assert.False(Play.Obj("CauldronContents").activeSelf);
        Assert.True(Play.Obj("Life").activeSelf);
        Assert.False(Play.Get<Collider>("Cauldron").enabled);

        Play.Run(s, "goto Life", "wait 3.9");
        // The win screen appears between 3.9 and 4.1 seconds after the Life is touched.
        Assert.False(Play.Obj("WinScreen").activeSelf);
        s.Do("wait 0.2");
        Assert.True(Play.Obj("WinScreen").activeSelf);
        Assert.Equal("2", Play.Text("DeathText"));

        // After a fresh reload, touching the cauldron with nothing in it gives the lose screen
        // within 1.1 seconds and adds one to the stored deaths.
        Play.Run(s, "send Cauldron Reload", "wait 0.1", "goto Cauldron", "wait 1.1");
        Assert.True(Play.Obj("LoseScreen").activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("deaths"));
        s.Do("send Cauldron Leave");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LaunchPadGivesTheCatItsImpulse()
    {
        var s = Play.Run(new Session(), "send GameManager Stage1");
        Vector3 before = Play.Cat.body.velocity;
        s.Do("goto LaunchPad");
        // In the stub an impulse changes velocity at once by force over mass; subtracting before
        // removes any velocity the body already had, and both sides are compared in their printed
        // form.
        Assert.Equal(new Vector3(0, 5, 5).ToString(), (Play.Cat.body.velocity - before).ToString());
    }

    [Fact]
    public void PropsStayFrozenUntilHitAndTheCatsHitPlaysOnce()
    {
        // The short wait lets the props run Start, after which both bodies are kinematic.
        var s = Play.Run(new Session(), "send GameManager Stage1", "wait 0.1");
        Assert.True(Play.Get<Rigidbody>("Prop1").isKinematic && Play.Get<Rigidbody>("Prop2").isKinematic);
        s.Do("goto Prop1");
        Assert.False(Play.Get<Rigidbody>("Prop1").isKinematic);
        // The cat's hit unfreezes Prop1 and plays its sound once.
        Assert.Equal(1, Play.Get<AudioSource>("Prop1").starts);
        // Moving to 0 0 ends the contact, so going back to Prop1 counts as a new OnCollisionEnter
        // in the stub; even so Prop1's sound count stays at 1, while Prop2 comes unfrozen without
        // any sound.
        Play.Run(s, "wait 0.1", "goto 0 0", "goto Prop1");
        Assert.False(Play.Get<Rigidbody>("Prop2").isKinematic);
        Assert.Equal(0, Play.Get<AudioSource>("Prop2").starts);
        Assert.Equal(1, Play.Get<AudioSource>("Prop1").starts);
    }

    [Fact]
    public void EffectsBubblesPopupsBillboardsFocusMeowsAndSpinningLives()
    {
        var s = Play.Run(new Session("Level2"), "wait 1.6");
        // Spawned bubbles carry the clone name that the stub's Instantiate gives.
        var bubbles = Session.Named("Bubble(Clone)");
        Assert.NotEmpty(bubbles);
        Assert.All(bubbles, b => Assert.True(Vector3.Distance(b.transform.position, Play.Obj("CauldronContents").transform.position) <= 0.5f && b.transform.localScale.x > 0));

        s = Play.Run(Play.AtStage2(), "goto Life1", "wait 1");
        var popup = (RectTransform)Play.Obj("Life1Popup").transform;
        // The life popup rises close to its rest height within a second and, three seconds later,
        // has slid far below it.
        Assert.True(popup.anchoredPosition.y > -10);
        s.Do("wait 3");
        Assert.True(popup.anchoredPosition.y < -500);
        Play.Run(s, "goto JumpPrompt", "turn 0", "wait 0.1");
        // The prompt text turns to face the same way as the camera, and the two directions are
        // compared in printed form.
        Assert.Equal(Camera.main.transform.forward.ToString(), Play.Obj("JumpPromptText").transform.forward.ToString());
        var focus = Play.Get<CameraTrack>("Main Camera").profile.components.OfType<UnityEngine.Rendering.Universal.DepthOfField>().Single().focusDistance.value;
        // The depth-of-field focus distance follows the distance from the camera to the cat.
        Assert.Equal(Vector3.Distance(Camera.main.transform.position, Play.Cat.transform.position), focus, 3);

        float spin = Play.Obj("Life2").transform.eulerAngles.y, height = Play.Obj("Life2").transform.position.y;
        // A meow plays a clip whose name starts with meow, at a pitch between 0.85 and 1.15, and
        // over that frame the lives keep spinning and changing height.
        s.Do("press Meow");
        Assert.StartsWith("meow", Play.Cat.audio.lastStarted.name);
        Assert.InRange(Play.Cat.audio.pitch, 0.85f, 1.15f);
        Assert.NotEqual(spin, Play.Obj("Life2").transform.eulerAngles.y);
        Assert.NotEqual(height, Play.Obj("Life2").transform.position.y);
    }
}
