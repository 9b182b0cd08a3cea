using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {
    [Fact]
    public void StartedGameShowsPlayerInMiddleAndGroupFalls() {
        using var s = new Session();
        s.StartGame();
        string[] grid = s.Grid();
        Assert.Equal("....@....", grid[4]);
        int row = System.Array.FindIndex(grid, l => l.Contains('G'));
        Assert.InRange(row, 0, 1);
        s.Run("wait 0.5");
        Assert.Equal(row + 1, System.Array.FindIndex(s.Grid(), l => l.Contains('G')));
    }
}
