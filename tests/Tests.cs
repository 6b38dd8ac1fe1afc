/*
 * Drives the scenes through Program.run just as the host does, then inspects live objects and
 * static state. Play.load always passes a level number, and Play.game finds the Game component on
 * the main camera. Because Input, Time, the object list and MApplication are static and shared,
 * the assembly attribute turns off parallel runs, and each test begins by loading its scene, which
 * destroys everything left by the test before.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using static Program;
using static UnityEngine.GameObject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// The level defaults to 0, so no level number carries over from an earlier test.
    /// </summary>
    public static string load(string scene, int level = 0) { return run("load " + scene + " " + level); }
    public static Game game { get { return Camera.main.GetComponent<Game>(); } }
    /// <summary>
    /// Read from the same table the scenes use, so the expected texts stay in step with it.
    /// </summary>
    public static string win = Localization.getText("win"), lose = Localization.getText("lose");
}

public class MenuTests
{
    [Fact]
    public void ButtonsLoadTheirLevelsAndMusicIsMadeOnce()
    {
        load("Menu");
        // Sends Start a second time; the next line checks that Music still exists only once.
        Camera.main.gameObject.SendMessage("Start");
        Assert.Single(all, g => g.name == "Music" && g.live);
        // 640 460 maps to world (0, 1), PlayBtn; 640 260 maps to (0, -1), SettingsBtn.
        Assert.StartsWith("level: Levels", run("click 640 460"));
        load("Menu");
        Assert.StartsWith("level: Settings", run("click 640 260"));
    }

    [Fact]
    public void BackKeyOpensTheExitPromptWhichCancelHidesAndAcceptQuits()
    {
        load("Menu");
        // Application.quit is static, so an earlier test may have left it set.
        Application.quit = false;
        Assert.EndsWith("Are you sure?", run("key Escape"));
        Assert.Equal(0.5f, Find("back").GetComponent<MSprite>().alpha);
        // 840 110 is CancelBtn at (2, -2.5); 440 110 is AcceptBtn at (-2, -2.5).
        Assert.DoesNotContain("Are you sure?", run("click 840 110"));
        run("key Escape");
        Assert.Contains("(quit)", run("click 440 110"));
    }
}

public class LevelTests
{
    [Fact]
    public void LevelStartPlacesBuildingsAndWithNoBonusWinsAtOnce()
    {
        Assert.DoesNotContain("0/", load("Game", 1));
        var builds = all.Where(g => g.name == "build(Clone)").ToList();
        // Ten building clones at x 4, 8 and so on up to 40.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i * 4f), builds.Select(b => b.transform.position.x));
        foreach (GameObject frame in builds.Select(b => Assert.Single(b.children(), f => f.active)))
            Assert.Equal(-3.6, frame.transform.position.y - frame.GetComponent<MSprite>().height / 2, 4);
        Object.Destroy(Find("cat"));
        Object.Destroy(Find("nut"));
        // Six frames are a tenth of a second at timeScale 1.
        Assert.EndsWith(win + " | 0/0", run("wait 6"));
    }

    [Fact]
    public void OnlyThePlayerCollectsBonusesAndTheLastWins()
    {
        load("Game");
        foreach (BonusScript b in new[] { "cat", "nut" }.Select(n => Find(n).GetComponent<BonusScript>()))
            Assert.InRange(System.Array.IndexOf(b.frames, b.GetComponent<SpriteRenderer>().sprite), b.isCat ? 0 : 2, b.isCat ? 1 : 4);
        // A collider that is not the hand's collects nothing, so the score stays 0/2.
        Find("cat").SendMessage("OnTriggerEnter2D", Find("LeftBtn").collider2D);
        Assert.EndsWith("0/2", run("wait 6"));
        Assert.EndsWith("1/2", run("touch cat"));
        Assert.Null(Find("cat"));
        Assert.EndsWith(win + " | 2/2", run("touch nut"));
    }

    [Fact]
    public void HeldSideButtonsPushTheHandAndTheCameraFollowsIt()
    {
        load("Game");
        Rigidbody2D hand = Find("hand").rigidbody2D;
        // 80 60 maps to world (-5.6, -3), LeftBtn; 1200 60 to (5.6, -3), RightBtn.
        run("press 80 60");
        run("release");
        Assert.Equal(-0.5, hand.velocity.x, 4);
        run("press 1200 60");
        Assert.Equal(0, hand.velocity.x, 4);
        run("move 7 1");
        Assert.Equal(7, Camera.main.transform.position.x);
        // Dropping the hand to y -11 loses the level.
        Assert.Contains(lose, run("move 7 -11"));
    }

    [Fact]
    public void TapOnBuildingHangsTheRopeAndTapOnEmptySpaceAfterASecondReleasesIt()
    {
        load("Game");
        DistanceJoint2D joint = Find("hand").GetComponent<DistanceJoint2D>();
        run("click 1040 460");
        run("click 1200 60");
        Assert.False(joint.enabled);
        // The world point that click 1040 110 maps to with the camera at x 0.
        Vector3 tap = new Vector3(4, -2.5f, 0);
        Vector2 origin = Find("ropeOrigin").transform.position;
        run("click 1040 110");
        Assert.True(joint.enabled);
        Assert.Equal(Vector2.Distance(tap, origin), joint.distance, 4);
        // The joint hangs from the tapped point's offset to the centre of the building the tap
        // hits.
        Assert.Equal((tap - Physics2D.Raycast(tap, tap).collider.transform.position).y, joint.connectedAnchor.y, 4);
        Vector3[] line = all.Select(g => g.GetComponent<LineRenderer>()).Single(l => l != null).positions;
        Assert.Equal(origin, (Vector2)line[0]);
        // The rope's end lies between origin and tap, at least 0.05 from each.
        Assert.InRange(Vector2.Distance(line[1], tap), 0.05f, Vector2.Distance(origin, tap) - 0.05f);
        run("click 640 700");
        Assert.True(joint.enabled);
        // Sixty frames make one second; before that the tap on empty space leaves the rope on.
        run("wait 60");
        run("click 640 700");
        Assert.False(joint.enabled);
        Assert.DoesNotContain(all, g => g.GetComponent<LineRenderer>() != null);
    }

    [Fact]
    public void TwoSpareSquirrelsAreSpentThenTheLevelIsLost()
    {
        load("Game");
        GameObject spare0 = Find("spare0"), spare1 = Find("spare1");
        // The first call spends spare1, the second spare0, each adding a live squirrel clone.
        game.nextSquirrle();
        Assert.True(spare1 == null && spare0 != null);
        Assert.Single(all, g => g.name == "squirrel(Clone)" && g.live);
        game.nextSquirrle();
        Assert.True(spare0 == null);
        Assert.DoesNotContain(lose, run("wait 6"));
        game.nextSquirrle();
        // With no spare left the third call loses within one frame.
        Assert.Contains(lose, run("wait 1"));
        // 440 160 is RetryClick at (-2, -2), which reloads Game with its score back at 0/2.
        Assert.EndsWith("0/2", run("click 440 160") + run("wait 7"));
    }

    [Fact]
    public void NextSquirrleWithNoBonusLeftWinsWithSparesPlusOneStars()
    {
        // Level 2; winning with one spare left should give two stars.
        load("Game", 2);
        run("wait 6");
        game.nextSquirrle();
        run("touch cat");
        Object.Destroy(Find("nut"));
        game.nextSquirrle();
        Assert.Contains(win, run("wait 1"));
        Assert.True(Find("player1").rigidbody2D.isKinematic && Find("container") == null && !Find("PauseBtn").collider2D.enabled);
        Assert.Equal(new[] { "star0", "star1" }, all.Where(g => g.name.StartsWith("star") && g.live).Select(g => g.name));
        // Two stars are stored for level 2, and levels becomes 3.
        Assert.Equal((2, 3), (MApplication.instance.profile.stars[2], MApplication.instance.profile.levels));
    }

    [Theory]
    [InlineData("440", "Game")]
    [InlineData("640", "Menu")]
    [InlineData("840", "Menu")]
    public void FinishButtonsLoadTheirLevels(string x, string level)
    {
        load("Game");
        game.Complete(true, 3);
        // x 440, 640 and 840 at y 160 hit RetryClick, MenuClick and NextClick.
        Assert.StartsWith("level: " + level, run("click " + x + " 160"));
    }

    [Fact]
    public void SpaceSavesAScreenshotUntilALossStopsTime()
    {
        load("Game");
        // A fresh folder, so the count below sees only this test's screenshots; the Space pressed
        // after the loss adds none.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        run("key Space");
        game.Complete(false, 0);
        Assert.Equal(0, Time.timeScale);
        run("key Space");
        Assert.Single(Directory.GetFiles(Application.persistentDataPath, "screen*.png"));
    }

    [Fact]
    public void CameraMoveKeepsXWithinTheBordersAndYAtZero()
    {
        load("Game");
        // Expects x -3 to clamp to 0 and y and z to 0; x 20 clamps to 12.8.
        game.cameraMove(new Vector3(-3, 2, 5));
        Assert.Equal(Vector3.zero, Camera.main.transform.position);
        game.cameraMove(new Vector3(20, 0, 0));
        Assert.Equal(12.8, Camera.main.transform.position.x, 4);
    }
}

public class PauseTests
{
    [Fact]
    public void PauseBtnShowsTheCentredPopupAndAsksForAnAd()
    {
        load("Game");
        int ads = AdsManager.Instance.interstitialsAsked;
        // 1220 660 maps to world (5.8, 3), PauseBtn.
        Assert.Contains(Localization.getText("pause"), run("click 1220 660"));
        Assert.True(MApplication.instance.pause && MPause.shown && !Find("PauseBtn").collider2D.enabled);
        MPause popup = Find("pause").GetComponent<MPause>();
        // The popup is built at (3, 2) and expected centred at the origin once shown.
        Assert.Equal(Vector3.zero, popup.transform.position);
        Assert.Equal(("popup", popup.back.renderer.sortingOrder + 1), (popup.label.renderer.sortingLayerName, popup.label.renderer.sortingOrder));
        Assert.Equal(0.5f, popup.back.GetComponent<MSprite>().alpha);
        Assert.Equal(ads + 1, AdsManager.Instance.interstitialsAsked);
    }

    [Fact]
    public void ResumePlaysItsSoundsAndHidesThePopup()
    {
        load("Game");
        run("click 1220 660");
        // 640 260 is ResumeBtn at (0, -1) of the centred popup; pressing plays DownSnd, release
        // plays UpSnd.
        run("press 640 260");
        Assert.True(Find("DownSnd").GetComponent<AudioSource>().isPlaying);
        run("release");
        Assert.True(Find("UpSnd").GetComponent<AudioSource>().isPlaying && Find("pause") == null);
        Assert.True(!MApplication.instance.pause && Find("PauseBtn").collider2D.enabled);
    }

    [Theory]
    [InlineData("440", "Menu")]
    [InlineData("840", "Game")]
    public void MenuAndReplayLoadTheirLevelsAndClearThePause(string x, string level)
    {
        load("Game");
        run("click 1220 660");
        // 440 260 is MenuBtn at (-2, -1), 840 260 ReplayBtn at (2, -1).
        Assert.StartsWith("level: " + level, run("click " + x + " 260"));
        // MPause.shown is static, so leaving must clear it for later tests.
        Assert.False(MPause.shown || MApplication.instance.pause);
    }

    [Fact]
    public void BackKeyPausesResumesAndLeavesTheFinishScreen()
    {
        load("Game");
        run("key Escape");
        Assert.NotNull(Find("pause"));
        run("key Escape");
        Assert.False(MApplication.instance.pause || Find("pause") != null || !Find("PauseBtn").collider2D.enabled);
        game.Complete(true, 3);
        // Once the level is finished, Escape leads to the Levels scene.
        Assert.StartsWith("level: Levels", run("key Escape"));
    }
}
