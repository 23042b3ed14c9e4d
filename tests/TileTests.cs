using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TileTests
{
    private static Tile[] Tiles(int count) =>
        Enumerable.Range(0, count).Select(i => new GameObject($"Tile {i}").AddComponent<Tile>()).ToArray();

    [Fact]
    public void NeighboursAreKeptBothWaysAndStepsCountThroughThem()
    {
        Tile[] row = Tiles(4);
        for (int i = 1; i < 4; i++) row[i].SetAdjacency(i % 2 == 0 ? "L" : "SR", row[i - 1], true);

        Assert.Equal(new[] { row[0], row[1] }, row[0].GetTilesWithin(1).OrderBy(t => t.name));
        Assert.Equal(row.Skip(1), row[2].GetTilesWithin(1).OrderBy(t => t.name));
        Assert.Equal(row.Take(3), row[0].GetTilesWithin(2).OrderBy(t => t.name));
        Assert.Equal(row, row[3].GetTilesWithin(6).OrderBy(t => t.name));
        Assert.Equal(new[] { row[1] }, row[1].GetTilesWithin(0));
    }
}
