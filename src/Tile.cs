using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

public class Tile : NetworkBehaviour
{
    //the direction a neighbour sees this tile from
    private static readonly Dictionary<string, string> opposite = new Dictionary<string, string>
    {
        { "L", "R" }, { "R", "L" }, { "SL", "NR" }, { "NR", "SL" }, { "SR", "NL" }, { "NL", "SR" }
    };

    private Dictionary<string, Tile> adjacent = new Dictionary<string, Tile>();
    private int type;

    /*
     * SetAdjacency(string direction, Tile tile, bool both)
     *  - keeps the neighbour under its direction (L, R, SL, SR, NL, NR)
     *  - with both, the neighbour keeps this tile under the opposite direction
     */
    public void SetAdjacency(string direction, Tile tile, bool both)
    {
        adjacent[direction] = tile;
        if (both)
        {
            tile.SetAdjacency(opposite[direction], this, false);
        }
    }

    public void SetType(int inType)
    {
        type = inType;
    }

    public int GetTileType()
    {
        return type;
    }

    /*
     * GetTilesWithin(int steps)
     *  - every tile that can be reached in at most steps moves through the neighbours, this one included
     */
    public HashSet<Tile> GetTilesWithin(int steps)
    {
        HashSet<Tile> reached = new HashSet<Tile> { this };
        List<Tile> edge = new List<Tile> { this };
        for (int i = 0; i < steps; i++)
        {
            List<Tile> next = new List<Tile>();
            foreach (Tile tile in edge)
            {
                foreach (Tile neighbour in tile.adjacent.Values)
                {
                    if (reached.Add(neighbour))
                    {
                        next.Add(neighbour);
                    }
                }
            }
            edge = next;
        }
        return reached;
    }

    //a click on a tile is the select tile action
    void OnMouseDown()
    {
        GameManager.TileAction(this);
    }
}
