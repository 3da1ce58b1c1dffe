/*
 * Checks how a round of the main scene ends: the score is saved, the top three are shown, a name
 * is asked for, the ad plays at the first death and every third, restart works, and the score goes
 * to the scores backend at SCORES_URL or the local table stays without it. Every test starts from
 * Game.Load, so nothing saved carries over. Round quiets the spawners, adds poop points and dies
 * on a fissure. AfterSync steps frames until the backend's answer is in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    /// <summary>A round of the main scene scoring the poops' points and ending on a fissure; what the console showed.</summary>
    static string Round(int poops)
    {
        Game.Quiet();
        // One frame lets the scene's scripts start before points are added, since Game.Load leaves
        // them to the next frame.
        Game.Run(Game.Frame);
        for (int i = 0; i < poops; i++)
            Game.Scores.CalculateItemScore("Poop");
        return Game.Output(Game.Die);
    }

    /// <summary>Runs frames for up to 3 s, until the backend's answer is in; what the console showed.</summary>
    static string AfterSync(Func<bool> answered) => Game.Output(() =>
    {
        // The sleep gives the HttpClient task real time to finish. The coroutine waiting on it
        // resumes only while frames run, so 300 passes of 10 ms wait about 3 s in all.
        for (int i = 0; i < 300 && !answered(); i++)
        {
            Thread.Sleep(10);
            Game.Run(Game.Frame);
        }
    });

    [Fact]
    public void GameOverSavesTheScoreShowsTheTopThreeAndAnAdAtTheFirstDeathAndEveryThird()
    {
        Game.Load("main");
        var ads = new List<bool>();
        for (int round = 1; round <= 4; round++)
        {
            if (round > 1)
                Game.Next("main");
            // Round n scores n poops, so the rounds end on 500, 1000, 1500 and 2000. The ad is
            // expected at rounds 1 and 4.
            ads.Add(Round(round).Contains("[ad]"));
        }
        Assert.Equal(new[] { true, false, false, true }, ads);
        Assert.True(Game.UI.gameOverPanel.activeSelf);
        Assert.Equal("Score: 2000", Game.UI.playerScoreText.text);
        // Only the newest score, 2000, is gold.
        Assert.Equal(new[] { "1. 2000 gold", "2. 1500", "3. 1000" }, Game.Rows());
        var blink = new HashSet<bool>();
        for (int i = 0; i < 40; i++)
        {
            Game.Run(Game.Frame);
            // Over 40 frames (about 1.3 s) the new high score text must be seen both on and off.
            blink.Add(Game.UI.newHighscoreText.enabled);
        }
        Assert.Equal(2, blink.Count);

        // Emptying the in-memory list and reloading shows that the four scores come back from
        // PlayerPrefs, lowest first.
        ScoreManager.scoreList = new List<Score>();
        Game.Next("main");
        Game.Run(Game.Frame);
        Assert.Equal(new float[] { 500, 1000, 1500, 2000 }, ScoreManager.scoreList.Select(s => s.GetScore()));
    }

    [Fact]
    public void ATopThreeScoreAsksForTheNameWhichNamesLaterScores()
    {
        Game.Load("main");
        Round(1);
        Assert.True(Game.UI.nameEntry.activeSelf);
        Assert.False(Game.UI.highScoreUI.activeSelf || Game.UI.restartButton.gameObject.activeSelf);

        foreach (var key in new[] { "b", "o", "b", "return" })
            Game.Run(Game.Frame, key);
        Assert.Equal("BOB", PlayerPrefs.GetString("PlayerName"));
        Assert.False(Game.UI.nameEntry.activeSelf);
        Assert.True(Game.UI.highScoreUI.activeSelf && Game.UI.restartButton.gameObject.activeSelf);

        Game.Next("main");
        Round(2);
        Assert.Equal("BOB", ScoreManager.scoreList.Single(s => s.GetScore() == 1000).GetName());
    }

    [Fact]
    public void RestartStartsANewRound()
    {
        Game.Load("main");
        // Three saved scores above anything Round(0) can reach keep it out of the top three, so no
        // name is asked for.
        var best = new List<Score> { new Score(9000, 60, "AAA", "a"), new Score(8000, 60, "BBB", "b"), new Score(7000, 60, "CCC", "c") };
        PlayerPrefs.SetString("scores", JsonConvert.SerializeObject(best));
        Round(0);
        Assert.False(Game.UI.nameEntry.activeSelf);
        Assert.True(Game.UI.restartButton.gameObject.activeSelf);

        var dead = Game.Player;
        // The second frame lets the scene load that the button click asks for at the end of a
        // frame. The old player then equals null because it was destroyed.
        Game.Run(2 * Game.Frame, "return");
        Assert.True(dead == null);
        Assert.Equal(Player.PlayerState.NORMAL, Game.Player.CurrentState);
        Assert.False(Game.UI.gameOverPanel.activeSelf);
    }

    [Fact]
    public void TheScoreIsPushedToTheBackendWhoseTableIsShown()
    {
        // Game.Init put this port in SCORES_URL. The three posts give the backend a table before
        // the game runs.
        using var server = new ScoreServer($"http://127.0.0.1:{Game.Port}/");
        using var http = new HttpClient();
        var highscores = $"http://127.0.0.1:{Game.Port}/games/1/versions/1/highscores";
        foreach (var best in new[] { 9000, 8000, 7000 })
            http.PostAsync(highscores, new StringContent(JsonConvert.SerializeObject(new Score(best, 60, "AAA", "a")), Encoding.UTF8, "application/json")).Wait();
        Game.Load("main");
        Round(1);
        // Before the backend answers, the local table has only the new 500.
        Assert.Equal(new[] { "1. 500 gold" }, Game.Rows());

        // Four scores means the three seeded ones plus the pushed 500; the extra frame lets the
        // table redraw.
        AfterSync(() => ScoreManager.scoreList.Count == 4);
        Game.Run(Game.Frame);
        Assert.Equal(new[] { "1. 9000", "2. 8000", "3. 7000" }, Game.Rows());
        var kept = JsonConvert.DeserializeObject<List<Score>>(http.GetStringAsync(highscores).Result);
        Assert.Contains(kept, s => s.GetScore() == 500 && s.GetUserDevice() == SystemInfo.deviceUniqueIdentifier);
    }

    [Fact]
    public void WithoutTheBackendTheLocalTableStays()
    {
        Game.Load("main");
        Round(1);
        // With no server on the port, the full 300 frames run. The failed request's message on the
        // console names the backend's address.
        var screen = AfterSync(() => false);
        Assert.Contains($"127.0.0.1:{Game.Port}", screen);
        Assert.Equal(new[] { "1. 500 gold" }, Game.Rows());
    }
}
