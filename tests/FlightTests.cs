/*
 * Each test sets up a situation through swipes, direct touches of named objects or changed
 * Rigidbody2D values. It steps the engine a given number of frames, then checks the blob's body,
 * the Game counters, the Time settings or which objects exist. Several tests switch gravity off so
 * the blob stays where a touch or a teleport left it. Several move the blob to (30, 0) and wait
 * two frames before touching an object again. This makes the second touch a fresh contact, so an
 * effect that repeats would show.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The run: gestures, camera and sounds, pickups and bonuses, the level's objects, game over.
/// </summary>
public class FlightTests : SceneTest
{
    [Fact]
    public void SwipeLaunchesTheBlobAlongTheGestureAtJumpPower()
    {
        Player.Swipe(500, 400, 500, 900);

        // The gesture runs from y 400 to 900 at the same x, so the expected velocity is straight
        // up, (0, 8). The comparison goes through the stub's approximate Vector2.Equals.
        Assert.Equal(new Vector2(0, 8), Body.velocity);
        Engine.Frames(30);
        Assert.True(Game.blob.transform.position.y > 2);
    }

    [Fact]
    public void CameraFollowsTheBlobUpAndWrapsTheStretchedBackground()
    {
        SpriteRenderer background = Find("Background").GetComponent<SpriteRenderer>();
        // With gravity off the blob stays at y 40, so the camera has a fixed target to reach
        // within the 120 frames.
        Body.gravityScale = 0;
        Game.blob.transform.position = new Vector3(0, 40);
        var heights = new List<float>();
        for (int i = 0; i < 120; i++)
        {
            Engine.Frame();
            heights.Add(background.size.y);
        }

        Assert.InRange(Camera.main.transform.position.y, 40, 42);
        // The background height is recorded every frame. It must pass 20 at some point yet never
        // leave 20 to 26, which shows it stretching and wrapping rather than growing without
        // limit.
        Assert.Contains(heights, height => height > 20);
        Assert.All(heights, height => Assert.InRange(height, 20, 26));
    }

    [Fact]
    public void JumpSoundIsNotRestartedWhileItPlays()
    {
        Player.Swipe(500, 400, 500, 900);
        Player.Swipe(500, 400, 500, 900);
        // The second swipe comes while the first flight sound still plays, so only one "plays
        // flight" line may be logged.
        Assert.Single(Regex.Matches(Log, "plays flight"));

        Engine.Frames(120);
        // After 120 frames the first sound has ended, so this swipe must log a second one.
        Player.Swipe(500, 400, 500, 900);
        Assert.Equal(2, Regex.Matches(Log, "plays flight").Count);
    }

    [Fact]
    public void CoinPaysTheSkinsMultiplierAndMassBonusAddsMassAndAFlame()
    {
        // Skin 2 is activated and given two frames before the coin is touched. With it, one coin
        // adds 3 to Coins but only 1 to perTryCoins.
        BlobManager.Instance.ActivateBlob(2);
        Engine.Frames(2);
        GameObject coin = Find("Coin");
        Touch("Coin");

        Assert.Equal(3, Game.Coins);
        Assert.Equal(1, Game.perTryCoins);
        Assert.False(coin.activeSelf);

        float mass = Body.mass;
        Touch("MassBonus");
        // The mass bonus adds exactly 1, compared to three decimal places, and counts as one
        // flame.
        Assert.Equal(mass + 1, Body.mass, 3);
        Assert.Equal(1, Game.FlamesCollected);
    }

    [Fact]
    public void SlowMotionTakesTimeUnderAQuarterWithTheTrailAndBringsItBack()
    {
        TrailRenderer trail = Game.blob.GetComponent<TrailRenderer>();
        Touch("SlowMo");
        Engine.Frames(100);
        Assert.True(Time.timeScale < 0.25f);
        Assert.True(trail.enabled);

        Engine.Frames(400);
        // Both timeScale and fixedDeltaTime are checked at the end. Ending slow motion must
        // therefore leave the physics step at 0.015, not only restore full-speed time.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.015f, Time.fixedDeltaTime);
        Assert.False(trail.enabled);
    }

    [Fact]
    public void RocketFliesUpImmortalThroughBlocksWithTheMagnetAndCannotStopEarly()
    {
        BonusManager bonuses = Find<BonusManager>();
        Touch("Rocket");

        // Right after the touch the blob flies straight up at rocketPower. Its collider is a
        // trigger, so blocks don't stop it, and a magnet field is attached.
        Assert.Equal(new Vector2(0, bonuses.rocketPower), Body.velocity);
        Assert.True(Game.blob.GetComponent<CircleCollider2D>().isTrigger);
        Assert.NotNull(Find("MagnetField(Clone)"));
        // StopRocket reports by its return value whether it stopped the rocket. It refuses at once
        // and succeeds 60 frames later, and solid collision returns with it.
        Assert.False(bonuses.StopRocket());

        Engine.Frames(60);
        Assert.True(bonuses.StopRocket());
        Assert.False(Game.blob.GetComponent<CircleCollider2D>().isTrigger);
    }

    [Fact]
    public void DelayedMagnetWaitsGameTimeThenLastsFiveRealSeconds()
    {
        Body.gravityScale = 0;
        GameObject field = Game.blob.transform.Find("MagnetField(Clone)").gameObject;
        // The magnet must still be off at frame 115 and on by frame 125, which brackets the 2
        // seconds of delay.
        Find<BonusManager>().DelayBonus("magnet", 2);
        Engine.Frames(115);
        Assert.False(field.activeSelf);
        Engine.Frames(10);
        Assert.True(field.activeSelf);

        // Halving timeScale would double a duration counted in game time. The field still ending
        // between 290 and 310 frames later shows its five seconds are counted in real time.
        Time.timeScale = 0.5f;
        Engine.Frames(290);
        Assert.True(field.activeSelf);
        Engine.Frames(20);
        Assert.False(field.activeSelf);
    }

    [Fact]
    public void StopAllEndsEveryRunningBonus()
    {
        BonusManager bonuses = Find<BonusManager>();
        bonuses.ActivateBonus("Rocket");
        bonuses.ActivateBonus("SlowMo");
        Engine.Frames(30);
        // Thirty frames let both bonuses take hold before StopAll, and thirty more let them wind
        // down.
        bonuses.StopAll();
        Engine.Frames(30);

        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.blob.GetComponent<CircleCollider2D>().isTrigger);
        Assert.Null(Find("MagnetField(Clone)"));
        // The upward speed must have fallen below rocketPower, so the rocket no longer drives the
        // blob.
        Assert.True(Body.velocity.y < bonuses.rocketPower);
        // GameOver is called after StopAll to show that stopping the bonuses still lets the game
        // end and show its screen.
        Blob.GameOver();
        Assert.True(Game.interfaceReference.gameOverScreen.activeSelf);
    }

    [Fact]
    public void MagnetFieldPullsNearbyCoinsToTheBlob()
    {
        Body.gravityScale = 0;
        GameObject coin = Find("Coin", 1);
        Touch("Magnet");
        // Zeroing the velocity after the touch means any approach within two frames comes from the
        // coin moving toward the blob, not the blob moving toward it.
        Body.velocity = Vector2.zero;
        float distance = Vector3.Distance(coin.transform.position, Game.blob.transform.position);
        Engine.Frames(2);
        Assert.True(Vector3.Distance(coin.transform.position, Game.blob.transform.position) < distance);

        Engine.Frames(30);
        Assert.False(coin.activeSelf);
        // The pulled coin ends up collected: it is inactive and worth 1 here, against 3 with skin
        // 2 in the coin test.
        Assert.Equal(1, Game.Coins);
    }

    [Fact]
    public void ReachedChestOpensAtTheFinishBurstsSlowingCoinsThenFadesAway()
    {
        Body.gravityScale = 0;
        GameObject chest = Find("Chest");
        Touch("Chest");
        // Touching the chest alone bursts no coins; the burst waits for the finish.
        Assert.Equal(0, Count("Coin(Clone)"));

        Touch("Finish");
        Game.blob.transform.position = new Vector3(30, 0);
        Engine.Frames(101);
        // The level's own coins are named Coin, so filtering on Coin(Clone) counts only the 50
        // from the burst.
        Rigidbody2D[] coins = Engine.Objects.Where(o => o.name == "Coin(Clone)").Select(o => o.GetComponent<Rigidbody2D>()).ToArray();
        Assert.Equal(50, coins.Length);
        // The first burst coin has slowed to rest above the chest, and no magnet pulls it yet. The
        // field appears 25 frames later, while the chest fades.
        Assert.Equal(Vector2.zero, coins[0].velocity);
        Assert.True(coins[0].transform.position.y > chest.transform.position.y);
        Assert.Equal(1, Game.ChestsFound);
        Assert.Null(Find("MagnetField(Clone)"));

        Engine.Frames(25);
        Assert.NotNull(Find("MagnetField(Clone)"));
        Assert.True(chest.GetComponent<SpriteRenderer>().color.a < 1);
        Engine.Frames(70);
        // The variable still holds its reference, so destruction is checked through == null, the
        // comparison Unity objects use for a destroyed object.
        Assert.True(chest == null);
    }

    [Fact]
    public void TemplatePlatformsAndWallsBecomeTheKitsAtTheirPlaceAndSize()
    {
        CustomPlatform[] platforms = Find("PlatformsBlock(Clone)").GetComponentsInChildren<CustomPlatform>();

        // The template platforms come out one per PlatformType value, in the order of those
        // values. All are rebuilt from the Stone kit's prefab at size (3, 0.5).
        Assert.Equal(System.Enum.GetValues<PlatformType>(), platforms.Select(p => p.platformType));
        Assert.All(platforms, p => Assert.Equal("StonePlatform(Clone)", p.name));
        Assert.All(platforms, p => Assert.Equal(new Vector2(3, 0.5f), p.GetComponent<SpriteRenderer>().size));
        Assert.Equal(new Vector3(-6, 3), platforms[0].transform.localPosition);
        Assert.NotNull(Find("StoneWall(Clone)"));
        // No object named Platform or Wall is left once the templates are replaced.
        Assert.Equal(0, Count("Platform") + Count("Wall"));
        // Decorations are children of the rebuilt platform: the fourth carries IceDecoration and
        // the fifth JumpDecoration.
        Assert.NotNull(platforms[3].transform.Find("IceDecoration(Clone)"));
        Assert.NotNull(platforms[4].transform.Find("JumpDecoration(Clone)"));
    }

    [Fact]
    public void PlatformsCarryStickRegenerateAndFallAfterTheirDelay()
    {
        CustomPlatform[] platforms = Find("PlatformsBlock(Clone)").GetComponentsInChildren<CustomPlatform>();
        Transform blob = Game.blob.transform, moving = platforms[0].transform, falling = platforms[1].transform;
        Body.gravityScale = 0;
        Player.Touch(moving.gameObject);
        Body.velocity = Vector2.zero;
        // The blob's x offset from the moving platform is taken before 10 frames pass. Keeping
        // that offset to three decimals while the platform moves shows the blob is carried as the
        // platform's child.
        float movingX = moving.position.x, offset = blob.position.x - movingX;
        Engine.Frames(10);
        Assert.Equal(moving, blob.parent);
        Assert.NotEqual(movingX, moving.position.x, 2);
        Assert.Equal(offset, blob.position.x - moving.position.x, 3);

        // Touching the third platform stops the blob dead, sets its drag to 50 and takes it off
        // the moving platform.
        Player.Touch(platforms[2].gameObject);
        Assert.Equal(Vector2.zero, Body.velocity);
        Assert.Equal(50, Body.drag);
        Assert.Null(blob.parent);

        float mass = Body.mass;
        // On the sixth platform, 10 frames bring drag back to 0 and add more than 0.05 mass.
        Player.Touch(platforms[5].gameObject);
        Engine.Frames(10);
        Assert.Equal(0, Body.drag);
        Assert.True(Body.mass > mass + 0.05f);

        float fallingY = falling.position.y;
        Player.Touch(falling.gameObject);
        // The falling platform holds still for 25 frames after the touch and has dropped by frame
        // 55.
        Engine.Frames(25);
        Assert.Equal(fallingY, falling.position.y, 3);
        Engine.Frames(30);
        Assert.True(falling.position.y < fallingY);
    }

    [Fact]
    public void DeadZoneSparesAnImmortalBlobAndEndsTheGameOnce()
    {
        GameObject deadZone = Find("DeadZone");
        Blob.SetImmortal(true);
        Player.Touch(deadZone);
        Assert.False(Game.interfaceReference.gameOverScreen.activeSelf);
        Assert.False(deadZone.activeSelf);

        // The immortal blob survived, but the zone still turned itself off. It is turned back on
        // so the mortal touch can reach it.
        deadZone.SetActive(true);
        Blob.SetImmortal(false);
        Player.Touch(deadZone);
        Assert.True(Game.interfaceReference.gameOverScreen.activeSelf);
        Assert.False(deadZone.activeSelf);
    }

    [Fact]
    public void WaterDrainsMassWithSteamUntilTheBlobLeaves()
    {
        ParticleSystem steam = Game.blob.GetComponentInChildren<ParticleSystem>();
        float mass = Body.mass;
        Body.gravityScale = 0;
        Touch("Water");
        // Twelve frames in the water take off more than 0.05 mass and start the steam. Leaving
        // stops the steam within two frames.
        Engine.Frames(12);
        Assert.True(Body.mass < mass - 0.05f);
        Assert.True(steam.isPlaying);

        Game.blob.transform.position = new Vector3(30, 0);
        Engine.Frames(2);
        Assert.False(steam.isPlaying);
    }

    [Fact]
    public void FinishPaysTheRewardOnceWithFanfaresAndMovesToTheNextLevel()
    {
        // A finish pays 500 coins and advances CurrentLevel to 1, while lastCompleteLevel records
        // level 0.
        Touch("Finish");
        Assert.Equal(500, Game.Coins);
        Assert.Equal(1, Game.CurrentLevel);
        Assert.Equal(0, Game.lastCompleteLevel);
        Assert.NotNull(Find("FanfareLeft"));
        Assert.NotNull(Find("FanfareRight"));

        Game.blob.transform.position = new Vector3(30, 0);
        Engine.Frames(2);
        Touch("Finish");
        // Coins and level are unchanged after the fresh second touch, so the reward is paid only
        // once.
        Assert.Equal(500, Game.Coins);
        Assert.Equal(1, Game.CurrentLevel);
    }

    [Fact]
    public void PitStopMovesTheTargetOneStepOnce()
    {
        GameObject pitStop = Find("PitStop");
        Player.Touch(pitStop);
        // One pit stop puts the target at 25; touching it again after leaving leaves the target
        // there.
        Assert.Equal(25, Game.GetTargetHeight());
        Game.blob.transform.position = new Vector3(30, 0);
        Engine.Frames(2);
        Player.Touch(pitStop);
        Assert.Equal(25, Game.GetTargetHeight());
    }

    [Fact]
    public void TeleportKeepsTheSpeedAlongTheReceiversRight()
    {
        Body.gravityScale = 0;
        Body.velocity = new Vector2(3, 4);
        Touch("Teleport");

        // The incoming speed is the length of (3, 4), which is 5. The blob leaves at (0, 5), so
        // the speed is kept and the direction replaced by the receiver's right, which points along
        // +y here.
        Assert.Equal(new Vector2(0, 5), Body.velocity);
        Assert.True(Vector3.Distance(Find("Receiver").transform.position, Game.blob.transform.position) < 0.2f);
    }

    [Fact]
    public void SafePlatformWaitsUnderTheStartForFiveSeconds()
    {
        Body.gravityScale = 0;
        GameObject platform = Find("SafePlatform(Clone)");
        // The expected height works out to 1.9 - 2 - 3.92 = -4.02.
        Assert.Equal(1.9f - 2 - 3.92f, platform.transform.position.y, 3);

        // The platform must still exist at frame 290 and be gone by frame 310, which brackets its
        // five seconds.
        Engine.Frames(290);
        Assert.False(platform == null);
        Engine.Frames(20);
        Assert.True(platform == null);
    }

    [Fact]
    public void RunningOutOfMassInTheWaterShowsGameOverOnceCountsTheSessionAndStopsGestures()
    {
        Body.gravityScale = 0;
        // Starting at 0.05 mass lets the water empty the blob within 30 frames, since the water
        // test above shows it draining more than 0.05 in 12.
        Body.mass = 0.05f;
        Touch("Water");
        Engine.Frames(30);

        Assert.True(Game.interfaceReference.gameOverScreen.activeSelf);
        Assert.Equal(1, Game.GameSessions);
        // HighScore matches the water's y to one decimal place. A later swipe no longer gives the
        // 8 upward speed of a live launch.
        Assert.Equal(Find("Water").transform.position.y, Game.HighScore, 1);
        Player.Swipe(500, 400, 500, 900);
        Assert.NotEqual(8, Body.velocity.y);
    }
}
