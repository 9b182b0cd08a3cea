/*
 * Tests of the two counted power-ups, bomb and swap next, run through a Session. Each checks the
 * board or the next group, the count shown on the panel and the count read back after Restart, and
 * one test for each covers a count of zero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests {
    [Fact]
    public void BombDeletesPlayerBlocksAroundTappedCellAndUsesOne() {
        using var s = new Session(debug: true);
        s.StartGame("Swipes");
        s.Place(0, -1, 0, -2, 0, -3, -1, -2, 1, -2, 1, 0);
        s.Run("key DownArrow", "wait 1", "click PanFeatureBomb BtnBomb_Click", "touch 4 3", "wait 1");
        // The block left beyond the emptied rings is cut off too.
        Assert.Equal(new[] { "....@....", ".........", ".........", "........." }, s.Grid()[4..8]);
        // Counts of 2 after one use here and 1 after two uses, read back after Restart, show that
        // each bomb press followed by a tap costs exactly one.
        Assert.Contains("LblCount: 2", s.Run("show"));
        // A tap that hits nothing still uses a bomb, and is no swipe for the player.
        s.Run("click PanFeatureBomb BtnBomb_Click", "touch 0 0", "wait 1", "key LeftArrow");
        Assert.Equal("...@.....", s.Grid()[4]);
        s.Restart();
        Assert.Equal(1, AppDataManager.AppData.numBomb);
    }

    [Fact]
    public void BombWithNoneLeftDoesNothing() {
        using var s = new Session(debug: true);
        s.StartGame();
        s.Place(0, -1);
        AppDataManager.AppData.numBomb = 0;
        // With the count at 0 the block below the player must stay in row 5, the game stays in its
        // normal running state and the count does not go below zero.
        s.Run("key DownArrow", "wait 1", "click PanFeatureBomb BtnBomb_Click", "touch 4 3", "wait 1");
        Assert.Equal(RunningState.Normal, GameManager.Current.runningState);
        Assert.Equal("....P....", s.Grid()[5]);
        Assert.Equal(0, AppDataManager.AppData.numBomb);
    }

    [Fact]
    public void SwapNextChangesNextShapeAndUsesOne() {
        using var s = new Session();
        s.StartGame();
        GameObject before = GameManager.Current.spawner.nextGroup;
        string shown = s.Run("click PanFeatureSwapNext BtnSwapNext_Click", "show");
        GameObject after = GameManager.Current.spawner.nextGroup;
        Assert.NotEqual(before, after);
        // The replaced group's name is expected in Output after a "previous_block=" prefix.
        Assert.Contains("previous_block=" + before.name, s.Output);
        Assert.Contains("LblCount: 2", shown);
        s.Place(0, -1);
        s.Run("key DownArrow", "wait 1");
        // The last Group found is taken as the newest one, and it must be a clone of the
        // swapped-in group, named with "(Clone)".
        Assert.Equal(after.name + "(Clone)", Object.FindObjectsOfType(typeof(Group)).Last().name);
        s.Restart();
        // Read back as 2 after Restart, one below the 3 the panel count implies at the start.
        Assert.Equal(2, AppDataManager.AppData.numChangeNext);
    }

    [Fact]
    public void SwapNextWithNoneLeftDoesNothing() {
        using var s = new Session();
        s.StartGame();
        GameObject before = GameManager.Current.spawner.nextGroup;
        AppDataManager.AppData.numChangeNext = 0;
        s.Run("click PanFeatureSwapNext BtnSwapNext_Click");
        Assert.Equal(before, GameManager.Current.spawner.nextGroup);
        // No "previous_block" text in Output shows that no swap was attempted.
        Assert.DoesNotContain("previous_block", s.Output);
        Assert.Equal(0, AppDataManager.AppData.numChangeNext);
    }
}
