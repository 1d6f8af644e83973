/*
 * Each test finds scene objects by name and runs their editor-time code, either through
 * SendMessage or by direct calls. It then checks the outcome in the console log, where gizmo
 * drawing appears as text lines, or in the objects' state after some frames.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// What the editor shows and runs: gizmos, the joint grid, the chest's TestSpawn.
/// </summary>
public class EditorTests : SceneTest
{
    [Fact]
    public void GizmosDrawThePlatformPathTheTeleportTheReceiverAndTheGrid()
    {
        foreach (string name in new[] { "StonePlatform(Clone)", "Teleport", "Receiver", "JointVisualizer" })
            Find(name).SendMessage("OnDrawGizmos");

        Assert.Contains("Gizmos: line from (-6.00, 3.00, 0.00) to (-4.00, 3.00, 0.00)", Log);
        Assert.Contains("Gizmos: ray from (6.00, 28.00, 0.00) along (0.00, 1.00, 0.00)", Log);
        Assert.Contains("Gizmos: ray from (-6.00, 23.00, 0.00) along (0.00, 0.00, -1.00)", Log);
        Assert.Contains("Gizmos: wire sphere at (6.00, 29.00, 0.00), radius 1", Log);
        Assert.Contains("Gizmos: mesh of 4 vertices and 2 triangles at (12.00, 0.00, 0.00)", Log);
    }

    [Fact]
    public void RandomizeJittersTheGridOneStepAFrameAndTestSpawnBurstsCoins()
    {
        JointVisualizer grid = Find<JointVisualizer>();
        grid.RandomizeIterated();
        Vector2 first = grid.Joints[1, 1];
        Engine.Frames(10);
        // Ten frames after RandomizeIterated the joint must have moved, yet it stays within 0.75
        // of its grid point (1, 1).
        Assert.NotEqual(first, grid.Joints[1, 1]);
        Assert.InRange(Vector2.Distance(new Vector2(1, 1), grid.Joints[1, 1]), 0, 0.75f);

        Find("Chest").SendMessage("SpawnStuff");
        Engine.Frames(10);
        // A range of 5 to 7 rather than one count lets the number of spawned coins vary.
        Assert.InRange(Count("Coin(Clone)"), 5, 7);
    }
}
