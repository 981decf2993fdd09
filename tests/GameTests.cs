using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Metagame;
using Root;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share Unity scene and static state, so the assembly turns off parallel test runs.
/// </summary>
public class GameTests
{
    Host host = new Host();

    /// <summary>
    /// Runs the commands in order and parses only the last status. A quoted value keeps its quotes,
    /// so gameover="a b" maps to "\"a b\"". At least one command is needed, because a null status
    /// makes Regex.Matches throw.
    /// </summary>
    Dictionary<string, string> Run(params string[] commands)
    {
        string status = null;
        foreach (string command in commands) status = host.Execute(command);
        return Regex.Matches(status, "(\\w+)=(\"[^\"]*\"|\\S+)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
    }

    /// <summary>Opens the game with no pickups in the way, then runs the commands.</summary>
    Dictionary<string, string> Play(params string[] commands)
    {
        Run("click maingame");
        // Pickups on the path would add length, nodes and blocks and skew the numbers the tests
        // expect.
        foreach (Pickup pickup in UnityEngine.Object.FindObjectsOfType<Pickup>()) UnityEngine.Object.Destroy(pickup.gameObject);
        return Run(commands);
    }

    /// <summary>
    /// Status numbers always use '.' whatever the machine's culture is.
    /// </summary>
    static float Number(string value) => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    static Transform Player => UnityEngine.Object.FindObjectsOfType<RootMovement>()[0].transform;
    static Node[] Nodes => UnityEngine.Object.FindObjectsOfType<Node>();
    /// <summary>
    /// Matches the status pos format, so (1.234, -0.5) becomes "(1.23,-0.50)".
    /// </summary>
    static string Pos(Vector3 p) => FormattableString.Invariant($"({p.x:0.00},{p.y:0.00})");

    [Fact]
    public void MenuOpensSquareWindowAndItsButtonsLoadScenes()
    {
        Assert.Equal("scene=Menu window=1080x1080", host.Status());
        Assert.Equal("scene=Credits window=1080x1080", host.Execute("click credit"));
        Assert.Equal("scene=Menu window=1080x1080", host.Execute("click menu"));
        Assert.StartsWith("the menu has no button nothing", host.Execute("click nothing"));
        Assert.StartsWith("not understood", host.Execute("jump"));
        Assert.StartsWith("scene=maingame window=1080x1080 state=Idle", host.Execute("click maingame"));
        // Quit works only while the menu is loaded, so a new Host is needed to test it.
        Assert.Equal("no menu is loaded here", host.Execute("click quit"));
        host = new Host();
        Assert.Equal("quit", host.Execute("click quit"));
        Assert.True(host.quit);
    }

    [Fact]
    public void SoilScattersPickupsInABandThatWidensWithDepth()
    {
        Assert.Equal("0", Run("click maingame")["blocks"]);
        Pickup[] pickups = UnityEngine.Object.FindObjectsOfType<Pickup>();
        Assert.Contains(pickups, p => p.gameObject.name == "Water(Clone)");
        Assert.Contains(pickups, p => p.gameObject.name == "Mineral(Clone)");
        Assert.Contains(pickups, p => Math.Abs(p.transform.position.x) > 2);
        // The band is |x| ≤ -y/2 + 0.4, so at y = -4 pickups stay within |x| ≤ 2.4.
        Assert.All(pickups, p => Assert.InRange(Math.Abs(p.transform.position.x), 0, -p.transform.position.y / 2 + 0.4f));
        levelSpawn spawn = UnityEngine.Object.FindObjectsOfType<levelSpawn>()[0];
        foreach (Pickup pickup in pickups) UnityEngine.Object.Destroy(pickup.gameObject);
        // Start runs again with water at 0.9 probability, and GetValueOrDefault handles a run that
        // spawns no minerals.
        typeof(levelSpawn).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spawn.Set("m_WaterProbability", 0.9f), null);
        var kinds = UnityEngine.Object.FindObjectsOfType<Pickup>().GroupBy(p => p.gameObject.name).ToDictionary(g => g.Key, g => g.Count());
        Assert.True(kinds["Water(Clone)"] > 3 * kinds.GetValueOrDefault("Mineral(Clone)"));
    }

    [Fact]
    public void EnterStartsASessionOnce()
    {
        var moving = Play("press enter", "wait 30");
        Assert.Equal(("Moving", "2", "2"), (moving["state"], moving["nodes"], moving["icons"]));
        Assert.True(Player.position.y < -1);
        // A second enter does not start another session or give back nodes.
        var again = Run("press enter");
        Assert.Equal(("Moving", "2"), (again["state"], again["nodes"]));
    }

    [Fact]
    public void RootGrowsSteersAndEndsAtTheRestLength()
    {
        var left = Play("press enter", "wait 6", "press a 20");
        float x = Player.position.x;
        Assert.True(x < -0.1f);
        int vertices = int.Parse(left["vertices"]);
        Assert.Equal(vertices, UnityEngine.Object.FindObjectsOfType<LineColliderSegment>().Length);
        Assert.Equal(0.3f, Number(left["max"]), 3);
        float length = RootManager.instance.activeSegmentController.GetLength();
        // cur drops by a tenth of the grown length, so a length of 1 leaves 0.3 - 0.1 = 0.2.
        Assert.Equal(0.3f - length / 10, Number(left["cur"]), 2);
        var right = Run("press d 60");
        Assert.True(Player.position.x > x + 0.2f);
        Assert.True(int.Parse(right["vertices"]) >= vertices + 6);
        // Growth stops at the rest length and ends the game.
        Assert.Equal("GameOver", Run("wait 120")["state"]);
    }

    [Fact]
    public void SpacePlacesANodeAndClosesTheSegment()
    {
        var placed = Play("press enter", "wait 20", "press space");
        Assert.Equal(("Rotation", "1", "1", "1"), (placed["state"], placed["nodes"], placed["placed"], placed["icons"]));
        Assert.Equal(Pos(Nodes[0].transform.position), placed["pos"]);
        Assert.True(Field<GameObject>(Player.GetComponent<RootMovement>(), "m_DirectionIndicator").activeSelf);
        Run("wait 20");
        LineRenderer line = RootManager.instance.activeSegmentController.segmentLineRenderer;
        Assert.Equal(line.startWidth, line.endWidth);
    }

    [Fact]
    public void BranchesUseSlotsAndAFullNodeBuildsItsFanMesh()
    {
        Play("press enter", "wait 20", "press space");
        // While rotating, pos reports the player position, and holding d turns the player to 270
        // degrees.
        Assert.Equal(Pos(Player.position), Run("press d 30")["pos"]);
        Assert.Equal(270, Player.rotation.eulerAngles.z, 1);
        var branch = Run("press space");
        Assert.Equal(("Moving", "2"), (branch["state"], branch["segments"]));
        Assert.Equal(1, Nodes[0].freeSlots);
        var full = Run("wait 20", "press k", "press space");
        // The third segment uses the last slot, but the mesh appears only some frames later.
        Assert.Equal(("3", "0", "0"), (full["segments"], Nodes[0].freeSlots.ToString(), full["meshes"]));
        Assert.Equal("1", Run("wait 15")["meshes"]);
        Mesh mesh = Nodes[0].GetComponent<MeshFilter>().mesh;
        // The triangles form a fan around vertex 0 across the rim vertices 1 to 5, with normals
        // along ±z.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 }, mesh.triangles);
        Assert.All(mesh.normals, n => Assert.Equal(1, Math.Abs(n.z), 3));
    }

    [Fact]
    public void TouchingOlderRootEndsTheBranchOnlyAfterInvincibility()
    {
        Play("press enter", "wait 60", "press space", "press d 60", "press space");
        // After 15 frames the branch still ignores the older root; the collision counts only
        // later.
        Assert.Equal("Moving", Run("wait 15")["state"]);
        var hit = Run("wait 30");
        Assert.Equal("NodeSelection", hit["state"]);
        Assert.Equal(Pos(Nodes[0].transform.position), hit["pos"]);
    }

    [Fact]
    public void NodeSelectionWrapsAroundAndSpaceNeedsANode()
    {
        Play("press enter", "wait 20", "press space", "press space", "wait 20", "press space");
        string first = Pos(Nodes[0].transform.position), second = Pos(Nodes[1].transform.position);
        // Tuple elements are evaluated left to right, so "press k" runs first and "wait 0" only
        // reads the status.
        Assert.Equal(("NodeSelection", first), (Run("press k")["state"], Run("wait 0")["pos"]));
        // With two nodes, both left and right alternate between them.
        Assert.Equal(second, Run("press left")["pos"]);
        Assert.Equal(first, Run("press right")["pos"]);
        Assert.Equal(second, Run("press right")["pos"]);
        Assert.Equal(first, Run("press right")["pos"]);
        var moving = Run("press space", "wait 5", "press space");
        Assert.Equal(("Moving", "0", "2"), (moving["state"], moving["nodes"], moving["placed"]));
    }

    [Fact]
    public void GameOverZoomsOutOverTheWholeRoot()
    {
        var over = Play("press l", "press l", "press l", "press enter", "wait 220");
        Assert.Equal(("GameOver", "\"Your forest has grown by 33% <size=80%> press R to restart\""), (over["state"], over["gameover"]));
        float lowest = UnityEngine.Object.FindObjectsOfType<RootSegmentController>()
            .SelectMany(s => { var p = new Vector3[s.segmentLineRenderer.positionCount]; s.segmentLineRenderer.GetPositions(p); return p; }).Min(p => p.y);
        var framed = Run("wait 180");
        // The camera centres on half the lowest depth, with size = -lowest × 0.575, so lowest -10
        // gives (0,-5) and a size of 5.75.
        Assert.Equal(Pos(new Vector3(0, lowest / 2)), framed["camera"]);
        Assert.Equal(-lowest * 0.575f, Number(framed["size"]), 2);
    }

    [Fact]
    public void RestartWorksOnlyAfterGameOver()
    {
        // r is ignored until the state is GameOver.
        Assert.Equal("Moving", Play("press enter", "wait 10", "press r")["state"]);
        var fresh = Run("wait 200", "press r");
        Assert.Equal(("Idle", "1", "0", false), (fresh["state"], fresh["segments"], fresh["vertices"], fresh.ContainsKey("gameover")));
        Assert.NotEqual("0", fresh["pickups"]);
    }

    [Fact]
    public void PickupsAddLengthXpAndNodesUpToTheCap()
    {
        int before = int.Parse(Run("click maingame")["pickups"]);
        // The player is moved to x = 50, and the five chosen pickups are lined up 0.4 apart below
        // it so the root reaches only them.
        Player.position = new Vector3(50, 0);
        Pickup[] pickups = UnityEngine.Object.FindObjectsOfType<Pickup>();
        var chosen = pickups.Where(p => p.gameObject.name == "Water(Clone)").Take(3).Concat(pickups.Where(p => p.gameObject.name == "Mineral(Clone)").Take(2)).ToList();
        for (int i = 0; i < chosen.Count; i++) chosen[i].transform.position = new Vector3(50, -1 - 0.4f * i);
        var after = Run("press enter", "wait 90");
        Assert.Equal(("6.00", "3", "2", "33"), (after["rest"], after["nodes"], after["blocks"], after["grown"]));
        // Each collected pickup is removed from the scene.
        Assert.Equal((before - 5).ToString(), after["pickups"]);
    }

    [Fact]
    public void DebugLevelUpAddsLengthAndXpThatRevealsEveryListUpToTheLast()
    {
        Run("click maingame");
        var levels = Enumerable.Range(0, 9).Select(_ => Run("press l")).ToList();
        // rest is 3 plus one per level, so 2 presses give 5.00 and 9 give 12.00. Every third press
        // adds 2 blocks and one third of growth, and growth is capped at 100.
        Assert.Equal(("5.00", "0"), (levels[1]["rest"], levels[1]["blocks"]));
        Assert.Equal("12.00", levels[8]["rest"]);
        Assert.Equal(new[] { ("2", "33"), ("4", "66"), ("6", "100") }, levels.Where((s, i) => i % 3 == 2).Select(s => (s["blocks"], s["grown"])));
    }
}
