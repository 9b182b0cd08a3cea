/*
 * Plays whole games through a Session by feeding it scripted commands (key presses, waits in
 * seconds, button clicks) and then checking the text grid and the game's managers. Every asserted
 * grid row is a string nine characters wide, in which the tests look for '@', 'P' and 'G'. Place
 * takes its cells as x, y pairs, as the ring lists built below show. Restart starts a new run, so
 * a value checked after it must have been saved and read back, such as the high score, the highest
 * level and the music setting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {
    /// <summary>
    /// Starts a debug session, in which the last test shows that no group comes down by itself, so
    /// tests built on it add groups with Drop or the T key.
    /// </summary>
    static Session Debug() {
        var s = new Session(debug: true);
        s.StartGame();
        return s;
    }

    [Fact]
    public void StartedGameShowsPlaceholdersAndPlayerAndGroupFallsOneRowAMove() {
        using var s = new Session();
        s.StartGame();
        string[] grid = s.Grid();
        Assert.Equal("....@....", grid[4]);
        Assert.Equal(1f, global::Grid.Current.placeholderGrid[0, 0].transform.localScale.x);
        // After half a second the first row holding 'G' must be exactly one index further down the
        // list.
        int row = System.Array.FindIndex(grid, l => l.Contains('G'));
        s.Run("wait 0.5");
        Assert.Equal(row + 1, System.Array.FindIndex(s.Grid(), l => l.Contains('G')));
    }

    [Fact]
    public void KeysMoveAndTurnThePlayerAndItCatchesGroups() {
        using var s = Debug();
        s.Place(0, -1, 1, -1);
        s.Run("key LeftArrow", "key RightArrow", "key DownArrow", "wait 0.5");
        // Reverse lists row 5 before row 4, so the two P cells must lie under row 4's '@' and one
        // column to its right.
        Assert.Equal(new[] { "....PP...", "....@...." }, s.Grid().Skip(4).Take(2).Reverse());
        Assert.All(GameManager.Current.player.GetComponentsInChildren<Block>(), b => Assert.Equal(ThemeColor.Orange, b.GetComponent<UseThemeColor>().themeColor));
        s.Run("key Space", "key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow");
        Assert.Equal(new[] { ".........", "P@.......", "P........" }, s.Grid().Skip(3).Take(3));
        s.Drop(0, 1);
        s.Run("wait 4");
        Assert.Equal(".P.......", s.Grid()[3]);
        // The block caught in column 1 of text row 3 is read back from the grid array as grid[1,
        // 5].
        Assert.Equal(ThemeColor.Orange, global::Grid.Current.grid[1, 5].GetComponent<UseThemeColor>().themeColor);
    }

    [Fact]
    public void FullRingIsClearedScoredAndOuterBlocksSlideInAndMerge() {
        using var s = Debug();
        // The six extra numbers are the cells (2, 0), (2, 2) and (1, 2) outside the ring, which
        // the later asserts expect to slide in once the ring is cleared.
        s.Place(Session.Ring1.Concat(new[] { 2, 0, 2, 2, 1, 2 }).ToArray());
        // The test manager is switched off and the spawner on so that groups keep coming after the
        // clear, as the 'G' check below needs.
        Object.FindObjectsOfType(typeof(TestManager)).Cast<TestManager>().Single().gameObject.SetActive(false);
        GameManager.Current.spawner.gameObject.SetActive(true);
        s.Run("key DownArrow", "wait 0.8");
        Assert.Equal(80, ScoreManager.Current.score);
        s.Run("wait 1");
        Assert.Equal(new[] { "....@P...", ".....P..." }, s.Grid().Skip(3).Take(2).Reverse());
        // The values are sorted, so the check does not depend on the order in which
        // GetComponentsInChildren walks the player's children.
        Assert.Equal(new[] { 10, 11 }, GameManager.Current.player.GetComponentsInChildren<Block>().Select(b => b.value).OrderBy(v => v));
        Assert.Contains(s.Grid(), l => l.Contains('G'));
        Assert.Equal(RunningState.Normal, GameManager.Current.runningState);
    }

    [Fact]
    public void SeveralRingsScoreTimesRingsTimesLevel() {
        using var s = new Session(debug: true);
        // Set before StartGame so that the run begins at level 3, the last factor of the expected
        // score.
        AppDataManager.AppData.initialLevel = 3;
        s.StartGame();
        // Ring 2 is the 16 cells at Chebyshev distance 2: the 5 by 5 square less its inner 3 by 3.
        var ring2 = Enumerable.Range(-2, 5).SelectMany(x => Enumerable.Range(-2, 5).Select(y => (x, y))).Where(c => System.Math.Max(System.Math.Abs(c.x), System.Math.Abs(c.y)) == 2);
        s.Place(Session.Ring1.Concat(ring2.SelectMany(c => new[] { c.x, c.y })).ToArray());
        s.Run("key DownArrow", "wait 3");
        // Expected score is 24 × 10 × 2 × 3 = 1440.
        Assert.Equal(24 * 10 * 2 * 3, ScoreManager.Current.score);
        Assert.DoesNotContain(s.Grid(), l => l.Contains('P'));
    }

    [Fact]
    public void RingPartlyOffTheGridIsNotFull() {
        using var s = Debug();
        s.Run("key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow");
        // These five cells cover the ring only at x 0 and 1; with the player moved to the left
        // edge, its x = -1 side lies off the grid, so no ring is full and all five blocks stay.
        s.Place(0, -1, 1, -1, 1, 0, 0, 1, 1, 1);
        s.Run("key DownArrow", "wait 3");
        Assert.Equal(0, ScoreManager.Current.score);
        Assert.Equal(5, GameManager.Current.player.GetComponentsInChildren<Block>().Length);
    }

    [Fact]
    public void LevelRisesWithRunningTimeUpToMaxAndHighestIsSaved() {
        using var s = Debug();
        Settings.Current.secondsBetweenLevelChange = 2;
        Settings.Current.maxLevel = 3;
        s.Run("wait 1.5");
        // Substring(10) drops the ten characters of "LblLevel: " from the shown line.
        Assert.Equal("Level 2", s.Run("show").Split('\n').First(l => l.StartsWith("LblLevel")).Substring(10).Trim());
        // The three seconds spent paused must not count: the level is still 2 afterwards, and only
        // five more running seconds bring it up to the maximum of 3.
        s.Run("click GameView BtnPause_Click", "wait 3", "click GameView BtnPause_Click");
        Assert.Equal(2, LevelManager.Current.level);
        s.Run("wait 5");
        Assert.Equal(3, LevelManager.Current.level);
        s.Restart();
        Assert.Equal(3, AppDataManager.AppData.highestLevel);
    }

    [Fact]
    public void GroupPastTheBottomEndsTheGameAndPauseStopsTheClock() {
        using var s = Debug();
        s.Drop(0, 0);
        // The group appears while paused, and its first fall is due at once.
        s.Run("click GameView BtnPause_Click");
        string[] paused = s.Grid();
        s.Run("wait 2");
        Assert.Equal(paused, s.Grid());
        s.Run("click GameView BtnPause_Click", "wait 7");
        Assert.Equal(GameState.Ended, GameManager.Current.state);
        Assert.Contains("LblGameOverLabel: YOU SCORED", s.Run("show"));
        // Scale 0 on the player is checked as part of the ended game.
        Assert.Equal(0, GameManager.Current.player.transform.localScale.x);
    }

    [Fact]
    public void SpawnOnTakenCellsEndsTheGame() {
        using var s = Debug();
        s.Place(0, 4);
        s.Drop(0, 4);
        s.Run("wait 0.1");
        // Ending, not Ended, is expected this soon after a spawn onto a taken cell.
        Assert.Equal(GameState.Ending, GameManager.Current.state);
    }

    [Fact]
    public void HighscoreAndSettingsAreReadBackOnTheNextStart() {
        using var s = Debug();
        s.Place(Session.Ring1);
        // Home is pressed while paused after the ring has scored, and music is then switched off
        // in settings; the asserts after Restart need all of it saved.
        s.Run("key DownArrow", "wait 2", "click GameView BtnPause_Click", "click GameView BtnHome_Click", "wait 1",
            "click MainMenuView BtnSettings_Click", "click SettingsView BtnToggleMusicState_Click");
        s.Restart();
        Assert.Contains("LblHighScore: 80", s.Run("show"));
        Assert.False(AppDataManager.AppData.isMusicEnabled);
        Assert.True(AppDataManager.AppData.hasShownHowToPlay);
    }

    [Fact]
    public void DebugBuildKeepsSpawnerOffAndTPutsTestGroupBesideThePlayer() {
        using var s = Debug();
        s.Run("wait 3");
        Assert.DoesNotContain(s.Grid(), l => l.Contains('G'));
        s.Run("key T");
        // The group from T fills three cells of row 5, the row just below the player's row 4.
        Assert.Equal("...GGG...", s.Grid()[5]);
    }
}
