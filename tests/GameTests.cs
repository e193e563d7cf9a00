// Plays the game through the example's scene builders and the stand-in's frame loop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The constructor gives each test a fresh player; the game's state lives in static fields, so the
/// attribute above runs the tests one at a time.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // Removing the prefs file makes each test start from default settings, since Open rereads
        // prefs from it.
        File.Delete("playerprefs.txt");
        Input.held.Clear();
        Player.Open(1920, 1080);
    }

    static DinoController Dino => Player.dino;
    static DataManager Data => DataManager.instance;
    static float X(Component c) => X(c.gameObject);
    static float X(GameObject g) => g.transform.position.x;

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    static void RunUntil(Func<bool> done)
    {
        // Capped at 5000 frames, about 83 seconds of game time, so a condition that is never met
        // fails the assert instead of hanging.
        for (int i = 0; i < 5000 && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Runs without jumping until the game over screen shows.
    /// </summary>
    static void Die() => RunUntil(() => Dino.gameoverScreen.activeSelf);

    /// <summary>
    /// Inactive copies are skipped by physics, so the dino meets nothing while running.
    /// </summary>
    static void ClearObstacles() => Player.generator.objects.ForEach(o => o.SetActive(false));

    [Fact]
    public void StartScreenLoadsSavedSettingsAndWidensANarrowView()
    {
        PlayerPrefs.SetInt("sound", 0);
        PlayerPrefs.SetInt("score", 42);
        PlayerPrefs.Save();
        Player.Open(1024, 768);
        Assert.Equal((0, 42), (Data.sound, Data.score));
        Assert.True(Player.soundToggle.isOn && AudioListener.pause);
        Assert.False(Player.soundToggle.targetGraphic.enabled);
        // 5 × (16/9) / (4/3) ≈ 6.67, the size that keeps the 16:9 half-width of 8.89; starting the
        // game keeps it.
        Assert.Equal(6.67f, Player.camera.orthographicSize, 2);
        Player.Play("start");
        Assert.Equal(6.67f, Player.camera.orthographicSize, 2);
    }

    [Fact]
    public void MenuSoundToggleMutesAndUnmutes()
    {
        Assert.Equal((1, 0), (Data.sound, Data.score));
        Player.Play("sound");
        Assert.True(AudioListener.pause && Data.sound == 0 && !Player.soundToggle.targetGraphic.enabled);
        Player.Play("sound");
        Assert.True(!AudioListener.pause && Data.sound == 1 && Player.soundToggle.targetGraphic.enabled);
    }

    [Fact]
    public void StartOpensTheGameAndOneDataManagerOutlivesTheLoads()
    {
        var first = Player.dataManager;
        Player.Play("start");
        Assert.Equal(1, Player.scene);
        Player.Play("menu");
        Assert.Equal(0, Player.scene);
        // The start screen built again brings a DataManager that compares equal to null, while the
        // first one stays the instance.
        Assert.True(Player.dataManager == null && first != null);
        Assert.Same(first, Data);
    }

    [Fact]
    public void InfoShowsAndHidesTheInfoScreen()
    {
        Player.Play("info");
        Assert.True(Player.menu.infoScreen.activeSelf);
        Player.Play("info");
        Assert.False(Player.menu.infoScreen.activeSelf);
    }

    [Fact]
    public void ExitQuitsAndSavesForTheNextStart()
    {
        Player.Play("sound");
        Data.score = 7;
        Player.Play("exit");
        Assert.True(Engine.quit);
        Player.Open(1920, 1080);
        // The muted sound and the score 7 set before "exit" come back on the next start.
        Assert.Equal((0, 7), (Data.sound, Data.score));
    }

    [Fact]
    public void RunningMovesRightWithTheCameraAndTheScoreNeverDrops()
    {
        Player.Play("start");
        Run(120);
        // 120 frames of 1/60 s is 2 s at speed 5, about 10 units on from x -5.
        Assert.Equal(5.1f, X(Dino), 2);
        Assert.Equal(5, X(Player.camera) - X(Dino), 3);
        Assert.Equal("0010", Dino.scoreDisplay.text);
        // Running backwards for a second leaves the score as it was.
        Dino.forwardMovementSpeed = -5;
        Run(60);
        Assert.Equal("0010", Dino.scoreDisplay.text);
    }

    [Fact]
    public void SpeedUpOnceAtEachHundred()
    {
        Player.Play("start");
        ClearObstacles();
        RunUntil(() => Dino.scoreDisplay.text == "0100");
        // At 100 the speed rises from 5 to 6 and the message appears.
        Assert.Equal((6f, "SPEED UP!"), (Dino.forwardMovementSpeed, Dino.infoDisplay.text));
        Run(110);
        // The message still shows 110 frames later and is gone 20 frames after that, between about
        // 1.8 and 2.2 seconds.
        Assert.Equal("SPEED UP!", Dino.infoDisplay.text);
        Run(20);
        Assert.Equal("", Dino.infoDisplay.text);
        Assert.Equal(new[] { "powerup" }, AudioSource.played);
        Assert.Equal(6f, Dino.forwardMovementSpeed);
    }

    [Fact]
    public void JumpClearsAnObstacleButNotWhilePausedOrDead()
    {
        Player.Play("start");
        var obstacle = Player.generator.objects[0].transform;
        // Fire1 is held for 6 frames once the first obstacle is under 2.5 units ahead.
        RunUntil(() => obstacle.position.x - X(Dino) < 2.5f);
        Input.held.Add("Fire1");
        Run(6);
        Input.held.Clear();
        RunUntil(() => X(Dino) > obstacle.position.x + 1);
        Assert.False(Dino.gameoverScreen.activeSelf);
        Assert.Equal(new[] { "jump" }, AudioSource.played);
        // A jump must play no sound while paused or after death; the Escape that follows resumes
        // play after the pause.
        foreach (var stop in new Action[] { () => Player.Play("esc"), Die })
        {
            AudioSource.played.Clear();
            stop();
            Input.held.Add("Fire1");
            Run(2);
            Input.held.Clear();
            Assert.DoesNotContain("jump", AudioSource.played);
            Player.Play("esc");
        }
    }

    [Fact]
    public void PauseByEscapeResumeFocusOrBackground()
    {
        Player.Play("start");
        foreach (var (pause, resume) in new (string, string)[] { ("esc", "esc"), ("esc", "resume"), ("blur", "resume"), ("background", "resume") })
        {
            Player.Play(pause);
            Assert.True(Dino.pauseScreen.activeSelf);
            Engine.Send("OnApplicationFocus", true);
            Assert.True(Dino.pauseScreen.activeSelf && Time.timeScale == 0);
            Player.Play(resume);
            Assert.True(!Dino.pauseScreen.activeSelf && Time.timeScale == 1);
        }
        Die();
        // After death Escape does not bring up the pause screen.
        Player.Play("esc");
        Assert.False(Dino.pauseScreen.activeSelf);
    }

    [Fact]
    public void GameOverKeepsTheHigherScore()
    {
        Player.Play("start");
        Die();
        // Game over stops time, sets the busted animation and shows the high score as HI and four
        // digits.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Dino.GetComponent<Animator>().GetBool("isBusted"));
        Assert.True(Data.score > 0);
        Assert.Equal("HI" + Data.score.ToString("D4"), Dino.hiScoreDisplay.text);
        Assert.Contains("busted", AudioSource.played);
        // A stored 9999 beats the next run's score, so it is still shown after the second death.
        Data.score = 9999;
        Player.Play("restart");
        Die();
        Assert.Equal("HI9999", Dino.hiScoreDisplay.text);
    }

    [Fact]
    public void RestartAndMainMenuResetTimeAndSave()
    {
        Player.Play("sound");
        Player.Play("start");
        Die();
        Player.Play("restart");
        Assert.Equal((1, 1f), (Player.scene, Time.timeScale));
        Assert.Equal((0, Data.score), (PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("score")));
        int score = Data.score;
        Die();
        Player.Play("menu");
        Assert.Equal((0, 1f), (Player.scene, Time.timeScale));
        Player.Open(1920, 1080);
        // Going to the menu saved too; the high score is the larger of the two runs.
        Assert.Equal((0, Math.Max(score, Data.score)), (Data.sound, Data.score));
    }

    [Fact]
    public void GameSoundToggleFlipsSoundButNotFromTheSavedValue()
    {
        Player.Play("sound");
        Player.Play("start");
        // Muted on the start screen, the game's toggle starts on, and each press flips the sound
        // from its current state rather than from the saved value.
        Assert.True(Player.soundToggle.isOn && AudioListener.pause && Data.sound == 0);
        Player.Play("sound");
        Assert.True(!AudioListener.pause && Data.sound == 1);
        Player.Play("sound");
        Assert.True(AudioListener.pause && Data.sound == 0);
    }

    [Fact]
    public void GeneratorPlacesObstaclesAndRecyclesRoomsAndBackgrounds()
    {
        Player.Play("start");
        var g = Player.generator;
        ClearObstacles();
        var first = g.objects[0].transform.position;
        // The first obstacle sits on the floor, beyond the view's right edge at camera x + 5 ×
        // 16/9 ≈ 8.89.
        Assert.True(first.y == -2.84f && first.x > X(Player.camera) + 5 * 16 / 9f);
        Assert.Equal(-10, g.objects[1].transform.position.y);
        RunUntil(() => X(g.objects[0]) != first.x);
        Assert.Equal(-2.84f, g.objects[7].transform.position.y);
        // Once the first copy is moved on, the last one is on the floor and the first lies further
        // right.
        Assert.True(X(g.objects[0]) > X(g.objects[7]));
        // Room 0 has moved from x 0 to 60, past the third room at 40, and background 0 now lies
        // 19.95 ahead of background 2.
        Assert.Equal(60, X(g.availableRooms[0]));
        Assert.True(X(g.availableBackgrounds[1]) > 20);
        Assert.Equal(19.95f, X(g.availableBackgrounds[0]) - X(g.availableBackgrounds[2]), 2);
    }
}
