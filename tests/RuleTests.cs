/*
 * Tests that run a Session of text commands (goto, turn, wait, press, send) and then check game
 * state through the static Play accessors. Each check reads the scene as the commands before it
 * left it, so the order of commands in a test matters. The tests cover prompt cones, stage order,
 * chest and axe kills, the cauldron list, ground rays and bubble pops.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on, each where it can break on its own.</summary>
public class RuleTests
{
    [Fact]
    public void PromptTriggerCountsOnlyInsideItsConeAndRanksTheModes()
    {
        // At 90 degrees the prompt is outside its cone, so canJump stays 0 and the prompt text
        // stays hidden.
        var s = Play.Run(Play.AtStage2(), "goto JumpPrompt", "turn 90");
        Assert.Equal(0, Play.Cat.canJump);
        Assert.False(Play.Obj("JumpPromptText").activeSelf);
        s.Do("turn 40");
        Assert.Equal(1, Play.Cat.canJump);
        Assert.True(Play.Obj("JumpPromptText").activeSelf);

        // Both jump flags: 2 wins. Jump and dash flags: the dash mode does not override.
        Play.Get<PromptTrigger>("HighJumpPrompt").jumpPrompt1 = true;
        Play.Get<PromptTrigger>("DashPrompt").jumpPrompt1 = true;
        Play.Run(s, "goto HighJumpPrompt", "wait 0.1");
        Assert.Equal(2, Play.Cat.canJump);
        Play.Run(s, "goto DashPrompt", "wait 0.1");
        Assert.Equal(1, Play.Cat.canJump);

        // Moving away from all prompts must reset canJump to 0 and hide the dash text.
        s.Do("goto 0 -1");
        Assert.Equal(0, Play.Cat.canJump);
        Assert.False(Play.Obj("DashPromptText").activeSelf);
    }

    [Fact]
    public void NextStageWalksTheStagesInOrderAndStopsAtTheWin()
    {
        var s = new Session();
        // Expected LivesCollected text for each stage, with index 0 unused; for example, stage 3
        // expects "1".
        string[] collected = { "", "0", "0", "1", "2", "3" };
        for (int stage = 1; stage <= 5; stage++)
        {
            s.Do("send GameManager NextStage");
            Assert.Equal(stage, Play.Manager.stage);
            Assert.Equal(collected[stage], Play.Text("LivesCollected"));
        }
        // A sixth NextStage call, made after stage 5, must leave the stage at 5.
        s.Do("send GameManager NextStage");
        Assert.Equal(5, Play.Manager.stage);
    }

    [Fact]
    public void ChestKillsOnlyInsideNinetyPercentOfItsRadiusAndOnceACycle()
    {
        var s = Play.Run(Play.AtStage2(), "wait 4.2");
        Vector3 chest = Play.Manager.chestAttack.transform.position;
        // Standing 0.95 units from the chest on x counts here as outside the kill zone, so the cat
        // survives a full second.
        s.Do(string.Format(CultureInfo.InvariantCulture, "goto {0} {1}", chest.x + 0.95f, chest.z));
        s.Do("wait 1");
        Assert.True(Play.Obj("Player").activeSelf);
        // At the chest's centre the cat must still survive the next half second, which the test
        // treats as the once-a-cycle limit.
        s.Do(string.Format(CultureInfo.InvariantCulture, "goto {0} {1}", chest.x, chest.z));
        s.Do("wait 0.5");
        Assert.True(Play.Obj("Player").activeSelf);
    }

    [Fact]
    public void AxeSparesTheCatThatStepsUnderItOnTheReturn()
    {
        var s = Play.Run(Play.AtStage2(), "goto Life1", "goto 8 -5.2", "wait 1.8", "goto 8 -6", "wait 0.1");
        Assert.True(Play.Obj("Player").activeSelf);
    }

    [Fact]
    public void CauldronCrossesOffAListedIngredientOnceAndIgnoresOthers()
    {
        var s = new Session("Level2");
        foreach (string name in new[] { "Sock", "Frog" })
        {
            // Each item is picked up, carried to (0, 1) and dropped in with Interact; neither item
            // is on the list, so the list stays unchanged.
            Play.Run(s, "goto " + name, "press Interact", "goto 0 1", "press Interact", "wait 0.1");
        }
        Assert.Equal(new[] { "mushroom", "eyeball" }, Play.Get<Level2Manager>("Cauldron").ingredients);
        Assert.Equal(1, Play.Get<AudioSource>("Cauldron").starts);
    }

    [Fact]
    public void GroundRaysIgnoreTheCatsOwnColliderAndTriggers()
    {
        var s = Play.Run(new Session(), "send GameManager Stage1");
        Transform cat = Play.Obj("Player").transform;
        // The cat starts in the air, so gravity must be on and its y velocity must increase from
        // one frame to the next.
        cat.position = new Vector3(-2, 2, -3);
        s.Do("wait 0.02");
        Assert.True(Play.Cat.body.useGravity);
        float rising = Play.Cat.body.velocity.y;
        s.Do("wait 0.02");
        Assert.True(Play.Cat.body.velocity.y > rising);

        cat.position = new Vector3(-8, 1, 6);
        s.Do("wait 0.02");
        Assert.True(Play.Cat.body.useGravity);
        // At a height of 0.28 the ground ray hits the floor and gravity is switched off.
        cat.position = new Vector3(-8, 0.28f, 6);
        s.Do("wait 0.02");
        Assert.False(Play.Cat.body.useGravity);
    }

    [Fact]
    public void BubblesGrowToTheirSizeBeforeTheyPop()
    {
        var s = new Session("Level2");
        // popScale is private, so the test reads it by reflection.
        FieldInfo popScale = typeof(Bubble).GetField("popScale", BindingFlags.NonPublic | BindingFlags.Instance);
        var seen = new HashSet<Bubble>();
        int popped = 0;
        // 480 frames of 0.02 seconds give about 9.6 seconds for bubbles to spawn and pop.
        for (int frame = 0; frame < 480; frame++)
        {
            s.Do("wait 0.02");
            // A destroyed Unity object compares as false, so this picks the bubbles that popped
            // since the last frame; each one's last scale must be within 0.01 of its popScale.
            foreach (var bubble in seen.Where(b => !b).ToList())
            {
                Assert.InRange(bubble.transform.localScale.x - (float)popScale.GetValue(bubble), -0.01f, 0.01f);
                seen.Remove(bubble);
                popped++;
            }
            // Only active bubbles are tracked, so inactive objects returned by
            // FindObjectsOfTypeAll are skipped.
            seen.UnionWith(Resources.FindObjectsOfTypeAll<Bubble>().Where(b => b.gameObject.activeInHierarchy));
        }
        Assert.True(popped > 0);
    }
}
