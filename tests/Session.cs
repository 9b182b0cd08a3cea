using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started through the host's scene, driven with the host's commands. Standard output
/// (Debug.Log and the stand-ins' lines) is collected in Output.
/// </summary>
public class Session : IDisposable {
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    /// <summary>The offsets of ring 1 around the player's centre.</summary>
    public static readonly int[] Ring1 = { -1, -1, 0, -1, 1, -1, -1, 0, 1, 0, -1, 1, 0, 1, 1, 1 };
    public readonly string Data;
    public Game Game;

    public Session(bool debug = false, string data = null) {
        Data = data ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Console.SetOut(output);
        Game = new Game(Data, 1, debug);
    }

    public string Output => output.ToString();

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Run(params string[] lines) {
        int start = output.GetStringBuilder().Length;
        foreach (string line in lines) output.Write(Game.Run(line));
        return output.ToString().Substring(start);
    }

    /// <summary>A new start of the program on the same saved data.</summary>
    public void Restart(bool debug = false) { Game = new Game(Data, 1, debug); }

    /// <summary>First start to a running game: leaderboards declined, how to play, the scheme.</summary>
    public void StartGame(string scheme = "Buttons") {
        Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnStartGame_Click", "wait 0.5",
            "click HowToPlayDialog BtnNext_Click", "click HowToPlayDialog BtnNext_Click", "click HowToPlayDialog BtnNext_Click",
            "click PanChooseControlScheme Btn" + scheme + "_Click", "wait 1");
    }

    /// <summary>
    /// Puts a still group on the grid with blocks at these offsets (x, y pairs) from the player's
    /// centre, as TestManager places its test group.
    /// </summary>
    public Group Place(params int[] offsets) {
        Vector3 center = GameManager.Current.player.transform.position;
        GameObject group = UnityEngine.Object.Instantiate(GameManager.Current.spawner.groups[0]);
        GameObject block = group.transform.GetChild(0).gameObject;
        for (int i = 2; i < offsets.Length; i += 2) {
            UnityEngine.Object.Instantiate(block, center + new Vector3(offsets[i], offsets[i + 1]), Quaternion.identity, group.transform);
        }
        block.transform.position = center + new Vector3(offsets[0], offsets[1]);
        group.GetComponent<Group>().updateGrid();
        return group.GetComponent<Group>();
    }

    /// <summary>Drops a shape of the spawner's from the top row at x, as the spawner does.</summary>
    public Group Drop(int shape, int x) {
        var group = UnityEngine.Object.Instantiate(GameManager.Current.spawner.groups[shape]).GetComponent<Group>();
        group.StartCoroutine(group.InitPosition(new Vector2(x, global::Grid.Current.h - 1), true));
        return group;
    }

    /// <summary>The grid as `show` prints it, top row first.</summary>
    public string[] Grid() => Game.Show().TrimEnd().Split('\n').Select(l => l.TrimEnd()).TakeLast(global::Grid.Current.h).ToArray();

    public void Dispose() {
        Console.SetOut(console);
    }
}
