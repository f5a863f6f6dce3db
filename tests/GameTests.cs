using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the scene that play/ builds, through the commands that a player types.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// The real console, kept so Dispose can restore it after the test has redirected output.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter screen = new StringWriter();
    readonly MatchStrike match;

    public GameTests()
    {
        // Redirected before Build, so nothing the scene prints reaches the real console.
        Console.SetOut(screen);
        match = Game.Build();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>Runs the commands; returns what they printed, and what the stand-in printed meanwhile.</summary>
    string Do(params string[] commands)
    {
        // Cleared first, so each Do returns only what its own commands caused.
        screen.GetStringBuilder().Clear();
        // Run's status goes into the same writer after the frames' own lines, so the text reads in
        // the order things happened.
        foreach (string command in commands) screen.WriteLine(Game.Run(command));
        return screen.ToString();
    }

    /// <summary>
    /// Counts lines, so a line that holds the part twice counts once.
    /// </summary>
    static int Count(string text, string part) => text.Split('\n').Count(line => line.Contains(part));

    string LightMatch()
    {
        // The tests that call this rely on a chance of -1 to make the next click light the match;
        // wait 1 then runs 60 frames.
        match.matchStrikeChance = -1;
        return Do("click", "wait 1");
    }

    /// <summary>Radio off and jumpscare over: back at the start, yaw 90, lantern and key shown, match out.</summary>
    void PastJumpscare()
    {
        LightMatch();
        // The chance stays at -1, so after e moves the player to the jumpscare spot the click
        // there lights again, and 4.5 s outlasts that burn.
        Do("e", "wait 1", "click", "wait 4.5");
    }

    /// <summary>Takes the key and opens the bar door: its sequence has just begun.</summary>
    string OpenBarDoor()
    {
        PastJumpscare();
        LightMatch();
        // From yaw 90, mouse 90 faces the key at 180 and e takes it; mouse -135 then faces the bar
        // door at 45, and e opens it.
        return Do("mouse 90 0", "e", "mouse -135 0", "e");
    }

    [Fact]
    public void StartShowsTheTutorialAndHidesTheRest()
    {
        // One frame: Build ran none, so this frame runs every Start.
        Do("wait 0.02");
        Assert.True(match.tutorial.activeSelf);
        Assert.All(new[] { match.credits, match.transition, match.lanternObject, match.keyObject, match.interactHint,
            match.interactHint2, match.interactHint3, match.interactHint4, match.interactHint5, match.interactHint6,
            match.interactHint7, match.interactHint8 }, hidden => Assert.False(hidden.activeSelf));
        Assert.Equal("", match.subtitle.text);
        Assert.Equal(0, match.matchLight.range);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ViewIsHeldUntilTheFirstMatchLights()
    {
        // Before any match is lit, the mouse leaves the view at yaw 90 and pitch 0.
        Assert.Contains("yaw=90.0 pitch=0.0", Do("mouse 30 10"));
        LightMatch();
        Assert.False(match.tutorial.activeSelf);
        // Once lit, Mouse X adds to yaw, 90 + 30 = 120, and a positive Mouse Y lifts the view to
        // pitch -10.
        Assert.Contains("yaw=120.0 pitch=-10.0", Do("mouse 30 10"));
    }

    [Fact]
    public void AHighRollLightsTheMatchAndALitMatchIgnoresClicks()
    {
        string lit = LightMatch();
        Assert.Contains("playerAudio: PlayOneShot lightSuccessful", lit);
        Assert.Contains("matchLight: range 8.29", lit);
        Assert.Contains("playerAudio: PlayOneShot matchIsOnFire", lit);
        match.matchStrikeChance = 100;
        // At a chance of 100 an unlit match would fail and play a fail sound, so silence shows
        // that the click itself is ignored.
        Assert.DoesNotContain("PlayOneShot", Do("click"));
    }

    [Fact]
    public void TheMatchBurnsOutAfterEightSeconds()
    {
        LightMatch();
        Assert.Equal(8.29f, match.matchLight.range);
        // The click's frame plus 60 and then 426 frames crosses t = 8.00, the stamp every burn-out
        // line must carry.
        string burnOut = Do("wait 7.1");
        foreach (string line in new[] { "playerAudio: Stop", "cryingAudio: Stop", "playerAudio2: Stop",
            "playerAudio: PlayOneShot matchExtinguished", "matchLight: range 0" })
        {
            Assert.Contains("[8.00] " + line, burnOut);
        }
    }

    [Fact]
    public void TheRadioGoesOffAndThePlayerIsMoved()
    {
        LightMatch();
        Assert.True(match.interactHint.activeSelf);
        // The radio's lines show at once, but this frame's status still has the start spot; the
        // move shows one frame later.
        string radio = Do("e");
        foreach (string line in new[] { "radioAudio: Stop", "playerAudio: PlayOneShot matchExtinguished",
            "playerAudio: PlayOneShot buttonSound", "matchLight: range 0", "position=(15.64, 10.94, 10.91)" })
        {
            Assert.Contains(line, radio);
        }
        Assert.Contains("position=(-28.27, 18.73, 1.19)", Do("wait 0.02"));
    }

    [Fact]
    public void TheJumpscareBurnsFourSecondsThenRevealsLanternAndKey()
    {
        LightMatch();
        Do("e", "wait 1");
        // wait 3.9 stops short of the 4 s burn, so the player is still at the jumpscare spot and
        // slowed to speedStuck; 0.2 s more ends it.
        string jumpscare = Do("click", "wait 3.9");
        foreach (string line in new[] { "cryingAudio: Play", "playerAudio: PlayOneShot horrorNoise",
            "playerAudio2: PlayOneShot jumpscare", "position=(-28.27, 18.73, 1.19)" })
        {
            Assert.Contains(line, jumpscare);
        }
        Assert.Equal(match.playerMovementScript.speedStuck, match.playerMovementScript.speed);
        string after = Do("wait 0.2");
        Assert.Contains("position=(15.64, 10.94, 10.91)", after);
        Assert.Contains("lanternObject: shown", after);
        Assert.Contains("keyObject: shown", after);
        Assert.Contains("radioMorseCode: Play", after);
        Assert.Equal(12, match.playerMovementScript.speed);
        // A match lit after the jumpscare burns longer than the first: still lit after waits of 1
        // and 10.9 s, out 0.2 s later.
        LightMatch();
        Do("wait 10.9");
        Assert.Equal(8.29f, match.matchLight.range);
        Do("wait 0.2");
        Assert.Equal(0, match.matchLight.range);
    }

    [Fact]
    public void TheExitDoorWithoutTheKeySaysSoForTwoAndAHalfSeconds()
    {
        PastJumpscare();
        LightMatch();
        // Mouse 180 turns yaw 90 to 270, facing the exit door; wait 0.02 adds one frame before the
        // hint is checked.
        Do("mouse 180 0", "wait 0.02");
        Assert.True(match.interactHint2.activeSelf);
        // The line is still up 2.4 s after e and gone by 2.6 s; its hint is hidden meanwhile and
        // back afterwards.
        Do("e", "wait 2.4");
        Assert.Equal("I haven't explored enough yet.", match.subtitle.text);
        Assert.False(match.interactHint2.activeSelf);
        Do("wait 0.2");
        Assert.Equal("", match.subtitle.text);
        Assert.True(match.interactHint2.activeSelf);
    }

    [Fact]
    public void TheLanternKeepsTheMatchLit()
    {
        PastJumpscare();
        LightMatch();
        // Mouse -90 turns yaw 90 to 0, facing the lantern.
        Do("mouse -90 0", "wait 0.02");
        Assert.True(match.interactHint3.activeSelf);
        string pickUp = Do("e");
        Assert.Contains("lanternObject: hidden", pickUp);
        Assert.Contains("playerAudio: PlayOneShot lanternPickUp", pickUp);
        // Thirty seconds outlast every burn timed in the other tests, yet the range stays at 8.29.
        Do("wait 30");
        Assert.Equal(8.29f, match.matchLight.range);
    }

    [Fact]
    public void TheKeyIsTakenAndTheExitDoorSaysMore()
    {
        PastJumpscare();
        LightMatch();
        // Mouse 90 faces the key at yaw 180.
        Do("mouse 90 0", "wait 0.02");
        Assert.True(match.interactHint4.activeSelf);
        string pickUp = Do("e");
        Assert.Contains("keyObject: hidden", pickUp);
        Assert.Contains("playerAudio: PlayOneShot keyPickUp", pickUp);
        // After the key, 90 more faces the exit door at 270; its longer line is up at 3.4 s and
        // gone by 3.6 s.
        Do("mouse 90 0", "e", "wait 3.4");
        Assert.Equal("That was some crazy shit, but I still feel like I haven't explored enough.", match.subtitle.text);
        Do("wait 0.2");
        Assert.Equal("", match.subtitle.text);
    }

    [Fact]
    public void TheBarDoorWithoutTheKeyIsStuck()
    {
        PastJumpscare();
        LightMatch();
        // Mouse -45 faces the bar door at yaw 45.
        Do("mouse -45 0", "wait 0.02");
        Assert.True(match.interactHint5.activeSelf);
        // The stuck sound plays at once, but the line waits: empty at 0.9 s, shown by 1.1 s, gone
        // by 3.6 s, and then the hint returns.
        Assert.Contains("playerAudio: PlayOneShot barDoorStuck", Do("e", "wait 0.9"));
        Assert.Equal("", match.subtitle.text);
        Do("wait 0.2");
        Assert.Equal("I don't have a key.", match.subtitle.text);
        Do("wait 2.5");
        Assert.Equal("", match.subtitle.text);
        Assert.True(match.interactHint5.activeSelf);
    }

    [Fact]
    public void TheKeyOpensTheBarDoorIntoTheDungeon()
    {
        Assert.Contains("playerAudio: PlayOneShot barDoorOpen", OpenBarDoor());
        // Speed drops to 0 as soon as the door opens.
        Assert.Equal(0, match.playerMovementScript.speed);
        // The move to the dungeon falls between 1.9 s and 2.1 s after the door opens, and the
        // light and the sounds stop on that same frame.
        Assert.Contains("position=(15.64, 10.94, 10.91)", Do("wait 1.9"));
        string dungeon = Do("wait 0.2");
        foreach (string line in new[] { "matchLight: range 0", "radioAudio: Stop", "radioMorseCode: Stop",
            "musicPlayer: Stop", "ambienceAudio: Stop", "position=(-35.71, 16.62, -12.29) yaw=168.7 pitch=0.0" })
        {
            Assert.Contains(line, dungeon);
        }
        // Neither the mouse nor walking moves the player here yet: position and yaw 168.7 stay as
        // they arrived.
        Assert.Contains("position=(-35.71, 16.62, -12.29) yaw=168.7 pitch=0.0", Do("mouse 30 30", "walk 1 1 0.5"));
        Assert.Contains("musicPlayer: PlayOneShot shotgunRack", Do("wait 1"));
    }

    [Fact]
    public void TheFirstMatchInTheDungeonEndsTheGame()
    {
        OpenBarDoor();
        // 4.1 s after the door opens, a click is taken again.
        Do("wait 4.1");
        Assert.Contains("playerAudioNoReverb: PlayOneShot lightSuccessful", Do("click"));
        string shot = Do("wait 2");
        // x10 is the stub's mark for a volume scale of 10 in PlayOneShot.
        foreach (string line in new[] { "musicPlayer: PlayOneShot Gunshot x10", "playerAudio: muted",
            "playerAudioNoReverb: muted", "transition: shown" })
        {
            Assert.Contains(line, shot);
        }
        // The credits are not yet shown 2 s after the click, and are shown within the next 3.
        Assert.False(match.credits.activeSelf);
        Assert.Contains("credits: shown", Do("wait 3"));
    }

    [Fact]
    public void TheMouseTurnsTheBodyAndPitchesTheCamera()
    {
        LightMatch();
        // Mouse X 45 turns yaw 90 to 135; a Mouse Y of -30 then tilts the view down to pitch 30
        // and leaves yaw alone.
        Assert.Contains("yaw=135.0 pitch=0.0", Do("mouse 45 0"));
        Assert.Contains("yaw=135.0 pitch=30.0", Do("mouse 0 -30"));
    }

    [Fact]
    public void ThePlayerWalksAlongItsFacingAndFallsOntoTheFloor()
    {
        // Walking needs no lit match: 30 frames at yaw 90 carry the body 6 m along +x, from 15.64
        // to 21.64, which is 12 m a second.
        Assert.Contains("position=(21.64, 10.94, 10.91)", Do("wait 0.1", "walk 0 1 0.5"));
        // Lifted about 2 m above its resting height, the body falls back within 2 s and rests at
        // 10.94 again.
        Game.Player.transform.position = new Vector3(21.64f, 13, 10.91f);
        Assert.Contains("position=(21.64, 10.94, 10.91)", Do("wait 2"));
    }

    [Fact]
    public void ButtonPressTracksAButtonInReach()
    {
        ButtonPress button = Game.PlayerCamera.GetComponent<ButtonPress>();
        // CanPressButton is private, so it is read by reflection.
        FieldInfo canPress = typeof(ButtonPress).GetField("CanPressButton", BindingFlags.Instance | BindingFlags.NonPublic);
        LightMatch();
        // Yaw 135 faces the box tagged button; turning back to 90 faces the radio box, which has
        // another tag.
        Do("mouse 45 0", "wait 0.02");
        Assert.True((bool)canPress.GetValue(button));
        Do("mouse -45 0", "wait 0.02");
        Assert.False((bool)canPress.GetValue(button));
    }

    [Fact]
    public void FailSoundsTakeTurnsAndClicksWaitOutTheCooldown()
    {
        match.matchStrikeChance = 100;
        // Four clicks give three fail sounds: the click 0.1 s after a sound plays nothing, and the
        // sounds that do play alternate 1, 2, 1.
        string clicks = Do("click", "wait 0.7", "click", "wait 0.1", "click", "wait 0.8", "click");
        Assert.Equal(new[] { "strikeFail1", "strikeFail2", "strikeFail1" },
            clicks.Split('\n').Where(line => line.Contains("strikeFail")).Select(line => line.Split(' ').Last()));
    }

    [Fact]
    public void NoHintShowsAndNoKeyActsWithoutALitMatch()
    {
        // Without a lit match, e at the radio neither stops it nor moves the player, and its hint
        // stays hidden.
        string radio = Do("wait 0.1", "e", "wait 0.1");
        Assert.False(match.interactHint.activeSelf);
        Assert.DoesNotContain("radioAudio", radio);
        Assert.Contains("position=(15.64, 10.94, 10.91)", radio);
        // PastJumpscare ends with the match out, so e while facing the key at 180 leaves the key
        // in place.
        PastJumpscare();
        Do("mouse 90 0", "e");
        Assert.False(match.interactHint4.activeSelf);
        Assert.True(match.keyObject.activeSelf);
    }

    [Fact]
    public void TheBarDoorIgnoresThePlayerWhileItsLineShows()
    {
        PastJumpscare();
        LightMatch();
        // The hint hides once the stuck line starts, and a second e during that line plays no
        // second stuck sound.
        string barDoor = Do("mouse -45 0", "e", "wait 1");
        Assert.False(match.interactHint5.activeSelf);
        barDoor += Do("e", "wait 3");
        Assert.Equal(1, Count(barDoor, "barDoorStuck"));
    }

    [Fact]
    public void WithTheLanternTheFirstDungeonMatchStillEndsTheGame()
    {
        PastJumpscare();
        LightMatch();
        // Lantern at yaw 0, key at 180, bar door at 45; even with the lantern, the light is out
        // 4.1 s after the door opens.
        Do("mouse -90 0", "e", "mouse 180 0", "e", "mouse -135 0", "e", "wait 4.1");
        Assert.Equal(0, match.matchLight.range);
        Assert.Contains("playerAudioNoReverb: PlayOneShot lightSuccessful", Do("click"));
        Assert.Contains("musicPlayer: PlayOneShot Gunshot x10", Do("wait 2"));
    }

    [Fact]
    public void StrikesWaitForTheBarDoorSequenceAndOnlyTheFirstDungeonMatchEndsTheGame()
    {
        // 2.5 s after the door opens a click still lights nothing; of the two later clicks, 13 s
        // apart, only one lights and only one gunshot follows.
        OpenBarDoor();
        Do("wait 2.5");
        Assert.DoesNotContain("lightSuccessful", Do("click", "wait 1.6"));
        string dungeon = Do("click", "wait 13", "click", "wait 6");
        Assert.Equal(1, Count(dungeon, "lightSuccessful"));
        Assert.Equal(1, Count(dungeon, "Gunshot"));
    }

    [Fact]
    public void CameraPitchStopsAtNinetyDegrees()
    {
        LightMatch();
        // A Mouse Y of -200 would turn past straight down, but pitch stops at 90; 10 back up then
        // gives 80.
        Assert.Contains("pitch=90.0", Do("mouse 0 -200"));
        Assert.Contains("pitch=80.0", Do("mouse 0 10"));
    }
}
