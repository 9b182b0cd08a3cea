using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests {
    [Fact]
    public void Explore() {
        using var s = new Session(debug: true);
        s.StartGame();
        System.Console.Error.WriteLine(s.Run("show"));
        var p = GameManager.Current.player.transform.position;
        System.Console.Error.WriteLine("player " + p);
        s.Place(0, -1, 1, -1);
        s.Run("key DownArrow", "wait 1");
        System.Console.Error.WriteLine(s.Run("show"));
        s.Run("click PanFeatureBomb BtnBomb_Click");
        System.Console.Error.WriteLine("rs " + GameManager.Current.runningState);
        s.Run($"touch {p.x} {p.y - 1}", "wait 1");
        System.Console.Error.WriteLine("rs " + GameManager.Current.runningState + " bombs " + AppDataManager.AppData.numBomb);
        System.Console.Error.WriteLine(s.Run("show"));
        System.Console.Error.WriteLine(s.Output);
    }
}
