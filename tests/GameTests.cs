/*
 * Exercises the whole game through a GameScene that each test builds for itself: the constructor
 * captures console output, creates the scene and runs it briefly before the test body. Tests then
 * move time forward with scene.Run, tap through Input.Press, place the player directly, and call
 * the level, restart and revive methods, checking positions, UI texts and fills against ranges.
 * Sound effects are checked as "[sound] ..." lines in the captured output. Helpers reach the
 * current level through GameManager.Instance, its LevelGenerator, and the sibling levels under the
 * level's parent transform.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Receives everything written to Console, so tests can search it for lines such as "[sound]
    /// Coin" or "[sound] Death".
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    private readonly GameScene scene;

    /// <summary>
    /// The output is redirected before the scene is made so that messages written during setup are
    /// caught too. The 0.1 s run means every test starts with level 1 already set up.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        scene = new GameScene(1);
        scene.Run(0.1f);
    }

    private static LevelInfo Level => GameManager.Instance.currentLevel;
    private static LevelGenerator Generator => Level.transform.parent.GetComponent<LevelGenerator>();
    /// <summary>
    /// Reads a LevelInfo from every child of the current level's parent, so it lists the active
    /// level together with the ones prepared beside it.
    /// </summary>
    private static LevelInfo[] Levels => Level.transform.parent.Cast<Transform>().Select(t => t.GetComponent<LevelInfo>()).ToArray();

    /// <summary>
    /// Keeps only descendants of the current level that carry a T, so groups such as spikes or
    /// coins can be counted per level.
    /// </summary>
    private static T[] InLevel<T>() =>
        GameScene.Descendants(Level.transform).Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// Sets the world position directly at z 0 and leaves the player's velocity as it was.
    /// </summary>
    private void PutPlayer(float x, float y) => scene.player.position = new Vector3(x, y, 0f);

    // Without a tap the player runs off the start platform into the void.
    private void FallToDeath()
    {
        // Three seconds is enough, at the running speed, to leave the platform and fall far enough
        // to trigger game over.
        scene.Run(3f);
        Assert.True(scene.gameOver.isShown);
    }

    [Fact]
    public void Start_ActivatesLevelOne_AndPreparesLevelTwo()
    {
        // Level 1 starts active with 5 chunks, level 2 is already built but inactive, and the
        // texts read "1", "2" and 0 coins.
        Assert.Equal(1, Level.ID);
        Assert.True(Level.gameObject.activeSelf);
        Assert.Equal(5, Level.levelHolder.Count);
        Assert.False(Levels.Single(l => l.ID == 2).gameObject.activeSelf);
        Assert.Equal(("1", "2", "0"), (scene.leftLevel.text, scene.rightLevel.text, scene.coins.text));
    }

    [Fact]
    public void RunAndJump_TapJumpsOnceWithSpin_CameraZoomsAndPlanesMove()
    {
        // After 1.0 s in total, counting the constructor's 0.1, the player has run to between x
        // 0.5 and 3.
        scene.Run(0.9f);
        Assert.InRange(scene.player.position.x, 0.5f, 3f);

        Input.Press();
        scene.Run(0.3f);
        Assert.True(scene.animations.isJumping);
        Assert.NotEqual(0f, scene.animations.transform.GetChild(0).rotation.eulerAngles.x);
        // This second tap comes mid-air. The apex check below holds only if it does not start
        // another jump.
        Input.Press();
        scene.Run(0.1f);
        float apex = scene.player.position.y;
        Assert.InRange(apex, 1.5f, 2.5f);
        Assert.True(scene.mainCamera.GetComponent<Camera>().orthographicSize > 6f);
        Assert.True(scene.plane.localPosition.y < -2.5f && scene.otherPlane.localPosition.y < -0.68f);

        scene.Run(0.6f);
        // After 1.0 s in the air the player is back on the ground at y 0.5, to 3 decimals, and no
        // longer jumping.
        Assert.Equal(0.5f, scene.player.position.y, 3);
        Assert.False(scene.animations.isJumping);
    }

    [Fact]
    public void Coins_BobAndAreGatheredOnce_ThenComeBackOnRestart()
    {
        Transform coin = InLevel<CoinBehavior>().First(c => c.gameObject.activeInHierarchy).transform;
        float restY = coin.localPosition.y;
        scene.Run(1f);
        Assert.NotEqual(restY, coin.localPosition.y);

        // Touches this coin only, twice.
        for (int touch = 0; touch < 2; touch++)
        {
            // Places the player 0.6 to the left of the coin, close enough to touch it. The player
            // is then moved back to the start so the next frame ends the touch before the second
            // try.
            PutPlayer(coin.position.x - 0.6f, coin.position.y);
            scene.Run(0.02f);
            PutPlayer(-2f, 0.5f);
            scene.Run(0.02f);
        }
        Assert.Single(output.ToString().Split('\n'), l => l == "[sound] Coin");
        Assert.Equal("1", scene.coins.text);
        Vector3 gathered = coin.localPosition;
        scene.Run(1f);
        Assert.False(coin.GetComponent<SpriteRenderer>().enabled);
        // A gathered coin is hidden and its bobbing stops, so its height stays where it was
        // gathered.
        Assert.Equal(gathered.y, coin.localPosition.y);

        // Each restart lays the groups out again: 4 or 5 coins, or none.
        bool back = false;
        for (int restart = 0; restart < 10; restart++)
        {
            scene.Run(0.5f);
            scene.gameOver.RestartLevel();
            Assert.All(InLevel<CoinsGroup>(), g => Assert.Contains(g.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf), new[] { 0, 4, 5 }));
            back |= coin.gameObject.activeSelf && coin.GetComponent<SpriteRenderer>().enabled;
        }
        Assert.True(back);
        // Restarts neither stack bob tweens nor move a coin from its place.
        scene.Run(1f);
        // After 10 restarts every coin still bobs within 0 to 0.05 of its rest height, allowing
        // 0.001 of rounding.
        Assert.All(InLevel<CoinBehavior>(), c => Assert.InRange(c.transform.localPosition.y, -0.001f, 0.051f));
    }

    [Fact]
    public void Progress_FollowsThePlayer_AndTheEndStartsTheNextLevel()
    {
        scene.Run(1f);
        float startX = Level.startPoint.position.x, endX = Level.endPoint.position.x;
        // The fill should match the player's position between the level's start and end points, to
        // 1 decimal place.
        Assert.Equal(Mathf.InverseLerp(startX, endX, scene.player.position.x), scene.progress.fillAmount, 1);

        // Placed 0.05 before the end point, the player reaches the end within 0.1 s, so level 2
        // starts and level 3 is prepared.
        PutPlayer(endX - 0.05f, 0.5f);
        scene.Run(0.1f);
        Assert.Equal(2, Level.ID);
        Assert.Equal(("2", "3"), (scene.leftLevel.text, scene.rightLevel.text));
        Assert.Equal(new[] { 1, 2, 3 }, Levels.Select(l => l.ID).OrderBy(id => id));
        Assert.False(Levels.Single(l => l.ID == 1).gameObject.activeSelf);
        // Held while the next level is prepared, though the player is back at the start.
        Assert.InRange(scene.progress.fillAmount, 0.95f, 1f);
        Assert.False(scene.animations.gameObject.activeSelf);

        // After 1.2 s the player's animation object is back and the fill has dropped to near the
        // start.
        scene.Run(1.2f);
        Assert.True(scene.animations.gameObject.activeSelf);
        Assert.InRange(scene.progress.fillAmount, 0.01f, 0.3f);
    }

    [Fact]
    public void Generator_AddsAChunkAtEachLevelIdThatIsAMultipleOf15()
    {
        // Each call sets the count from the id rather than adding to it. Id 14 leaves 5 chunks, id
        // 15 gives 6, and id 16 still gives 6.
        Generator.GenerateLevelOnLoad(14);
        Assert.Equal(5, Level.levelHolder.Count);
        Generator.GenerateLevelOnLoad(15);
        Assert.Equal(6, Level.levelHolder.Count);
        Generator.GenerateLevelOnLoad(16);
        Assert.Equal(6, Level.levelHolder.Count);
        // The count stops at the 17 chunks there are.
        for (int id = 30; id <= 225; id += 15) Generator.GenerateLevelOnLoad(id);
        Assert.Equal(19, Level.levelHolder.Count);
    }

    [Fact]
    public void FallingIntoTheVoid_ShowsGameOver_AndTheCountdownRestarts()
    {
        FallToDeath();
        Assert.Contains("[sound] Death", output.ToString());
        // The percent text must be only digits followed by "% completed".
        Assert.Matches(@"^\d+% completed$", scene.percent.text);
        // After 3 s the revive countdown has started but has not run out.
        Assert.InRange(scene.revive.fillAmount, 0.7f, 0.99f);

        while (scene.gameOver.isShown) scene.Run(0.02f);
        // Once the countdown runs out by itself, the level restarts with the player back at the
        // start x of -2.
        Assert.Equal(-2f, scene.player.position.x, 3);
        scene.Run(1.5f);
        Assert.Equal(0.5f, scene.player.position.y, 3);
        Assert.False(GameManager.Instance.isPreparingNextLevel);
    }

    [Fact]
    public void Spikes_HiddenBelowLevelFour_OneShownPerChunkFromFour_AndTheyKill()
    {
        Assert.All(InLevel<SpikesBehavior>(), s => Assert.False(s.gameObject.activeSelf));

        // Generating level 4 shows spikes. The 0.02 s run lets the shown spikes become active
        // before they are counted.
        Generator.GenerateLevelOnLoad(4);
        scene.Run(0.02f);
        SpikesBehavior[] groups = InLevel<SpikesBehavior>();
        Assert.Equal(3, groups.Length);
        Assert.All(groups, g => Assert.Single(g.transform.Cast<Transform>(), s => s.gameObject.activeSelf));

        Transform spike = groups[0].transform.Cast<Transform>().First(s => s.gameObject.activeSelf);
        // Placing the player on an active spike must kill it within one 0.02 s step and set the
        // animator's shouldDestroy flag.
        PutPlayer(spike.position.x, spike.position.y);
        scene.Run(0.02f);
        Assert.True(scene.gameOver.isShown);
        Assert.Contains("[sound] Death", output.ToString());
        Assert.True(scene.animations.GetComponent<Animator>().GetBool("shouldDestroy"));
    }

    [Fact]
    public void RestartButton_RestartsAtOnce()
    {
        FallToDeath();
        scene.gameOver.RestartLevel();
        // Pressing restart works without running any frames: the screen hides and the player is
        // already back at x -2.
        Assert.False(scene.gameOver.isShown);
        Assert.Equal(-2f, scene.player.position.x, 3);
        scene.Run(1.1f);
        Assert.False(GameManager.Instance.isPreparingNextLevel);
    }

    [Fact]
    public void Revive_StopsTheCountdown_AndPutsThePlayerBackOnTheLevel()
    {
        FallToDeath();
        // The revive freezes the countdown, so the fill read here must not change while the revive
        // runs.
        scene.gameOver.ContinueLevel();
        float fill = scene.revive.fillAmount;
        // No restart while the revive is under way, by the button or by the countdown.
        scene.gameOver.RestartLevel();
        scene.Run(0.5f);
        Assert.Equal(fill, scene.revive.fillAmount);
        Assert.True(scene.gameOver.isShown);

        // The revive completes within 1.1 s of ContinueLevel (0.5 plus 0.6).
        scene.Run(0.6f);
        Assert.False(scene.gameOver.isShown);
        // It fell past the start platform, the last one it reached: back on that platform's left end.
        Assert.InRange(scene.player.position.x, -3f, -2f);
        scene.Run(1f);
        Assert.Equal(0.5f, scene.player.position.y, 3);
        // One second after the revive the player is running on the ground again, now between x 1
        // and 4.
        Assert.InRange(scene.player.position.x, 1f, 4f);
    }

    [Fact]
    public void Backgrounds_DriftFollowTheCameraAndReset_AndEachLevelAppliesItsTheme()
    {
        Transform pivot = scene.parallax.transform.GetChild(1);
        // The second child of the parallax object is the pivot holding 32 background tiles, all
        // starting on the "Day5" material.
        Assert.Equal(32, pivot.childCount);
        Assert.Equal("Day5", pivot.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.name);
        scene.Run(1f);
        Assert.True(pivot.localPosition.x < -0.05f);
        // The parallax object sits at half the camera's x, to 3 decimals.
        Assert.Equal(scene.mainCamera.position.x / 2f, scene.parallax.transform.position.x, 3);

        // Invoking the lost-and-restarted event directly should put the drifting pivot back at 0.
        GameManager.Instance.onGameLostAndRestarted.Invoke();
        Assert.Equal(0f, pivot.localPosition.x);

        // Loading level 2 hides the pivot, swaps its tiles to "Night5" and sets the level text's
        // red channel to 1.
        Generator.GenerateLevelOnLoad(2);
        Assert.False(pivot.gameObject.activeSelf);
        Assert.Equal("Night5", pivot.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(1f, scene.leftLevel.color.r);
    }

    [Fact]
    public void SpriteParallax_FollowsTheCameraByItsEffect_AndWrapsByItsWidth()
    {
        scene.Run(0.5f);
        // With an effect of 0.5 the clouds sit at half the camera's x.
        Assert.Equal(scene.mainCamera.position.x * 0.5f, scene.clouds.position.x, 3);

        // Jumping the camera to x 100 leaves the clouds 40 ahead of half the camera's x. Jumping
        // it to -100 leaves them 40 behind, which shows the wrap.
        foreach ((float cameraX, float wrapped) in new[] { (100f, 40f), (-100f, -40f) })
        {
            scene.mainCamera.position = new Vector3(cameraX, 1f, -10f);
            scene.Run(0.1f);
            Assert.Equal(wrapped, scene.clouds.position.x - scene.mainCamera.position.x * 0.5f, 2);
        }
    }

    [Fact]
    public void ShootingStar_CrossesTheSky_AndReturnsToAPresetPosition()
    {
        float[] presetX = { -10f, -6f, -2f };
        bool flew = false;
        // Runs up to 500 frames of 0.02 s, which is 10 s, and stops once the star has been seen
        // past x 0 and then sits exactly on a preset x.
        for (int frame = 0; frame < 500 && !(flew && presetX.Contains(scene.star.localPosition.x)); frame++)
        {
            // Keeps the player on the start platform, alive.
            if (frame % 50 == 0) PutPlayer(-2f, 0.5f);
            scene.Run(0.02f);
            flew |= scene.star.localPosition.x > 0f;
        }
        Assert.True(flew);
        Assert.Contains(scene.star.localPosition.x, presetX);
    }
}
