/*
 * Builds a square grid of networked tiles in which odd rows are shifted by half a step, with tiles
 * linked to their neighbours. Awake must run first: it derives the tile scale, the row length
 * `iteration` and the `defaultTypes` 0/1 pattern table from `_scaleFactor`. GenerateBoard calls a
 * server RPC that creates `iteration` rows of `iteration` tiles and spawns each one over the
 * network. For each tile it calls an observers RPC that scales, rotates, names and links the tile
 * and assigns its type.
 */
using System.Collections.Generic;
using FishNet.Object;
using GameKit.Dependencies.Utilities;
using UnityEngine;

public class Board : NetworkBehaviour
{
    [SerializeField] private GameObject _tilePrefab;
    [SerializeField] private Vector3 input;
    [SerializeField] private float Roatation;
    [SerializeField] private int _scaleFactor;
    private int iteration;
    private float tileScale;
    private List<int[]> defaultTypes;

    // Start is called before the first frame update
    void Start()
    {

    }

    public override void Awake()
    {
        base.Awake();

        // Both values shrink or grow with `_scaleFactor`; for example, 2 gives a scale of 0.3125
        // and 16 tiles per row and per column.
        tileScale = 0.625f / _scaleFactor;
        iteration = 8 * _scaleFactor;


        defaultTypes = new List<int[]>();
        List<int> defaultType = new List<int>();
        for (int i = 0; i < iteration; i++)
        {
            defaultType.Add(0);
        }

        defaultType[1] = 1;
        defaultType[iteration-1] = 1;

        // Each pass adds two rows, so the table ends with `iteration` rows. For `iteration` 8 and
        // i=0, the rows have ones at 0,1,7 and at 0,1,6,7.
        for (int i = 0; i < iteration / 2; i++)
        {
            int[] newType = new int[iteration];
            int[] newTypeTwo = new int[iteration];

            defaultType.CopyTo(newType);
            defaultType.CopyTo(newTypeTwo);

            newType[i] = 1;
            newTypeTwo[i] = 1;

            newType[iteration - i - 1] = 1;
            newTypeTwo[iteration - i - 2] = 1;

            defaultTypes.Add(newType);
            defaultTypes.Add(newTypeTwo);
        }

        foreach (int[] row in defaultTypes)
        {
            string rowText = ":";
            for(int p = 0; p < row.Length; p++)
            {
                rowText += $"{row[p]}";
            }

            Debug.Log(rowText);
        }
    } 
    
    // Update is called once per frame
    void Update()
    {
        
    }

    private int CheckType(int z, int x)
    {


        // Both z and x must be below `iteration`, or the lookup goes out of range.
        return defaultTypes[z][x];
    }

    /// <summary>
    /// Without the ownership requirement, any client can start generation.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void GenerateTileServer()
    {
        Debug.Log("Server Check");
        Vector3 startPos = transform.position + input;
        Vector3 thisVec = input;
        List<Tile> lastRow = new List<Tile>();

        for (int i = 0; i < iteration; i++)
        {
            float gap = 0.875f / _scaleFactor;

            List<Tile> thisRow = new List<Tile>();

            for (int j = 0; j < iteration; j++)
            {
                // Odd rows are shifted by half a unit; for example, i=1 and j=2 gives 2.5 before
                // dividing by `_scaleFactor`.
                float overGap = ((i % 2) / 2f) + j;
                
                thisVec.Set(startPos.x + (overGap / _scaleFactor), startPos.y, ((gap * i) + startPos.z));
                GameObject spawnedObject = Instantiate(_tilePrefab, thisVec, Quaternion.identity);
                Debug.Log($"Spawned character {spawnedObject}");
                Tile spawnedTile = spawnedObject.GetComponent<Tile>();
                Debug.Log($"Spawned tile {spawnedTile}");
                BootstrapNetworkManager.SpawnObj(spawnedObject);
                // This runs before thisRow gets the new tile, so thisRow[x-1] is its left
                // neighbour.
                ClientStoreTile(spawnedTile, j, i, thisVec, lastRow, thisRow);
                spawnedTile.name = $"Tile {j} {i}";
                Debug.Log("Spawned tile name " + spawnedTile.name + " on " + spawnedObject.name);
                thisRow.Add(spawnedTile);
            }

            // The finished row becomes the row the next one links to.
            lastRow.Clear();
            lastRow.AddRange(thisRow);
        }
    }

    [ObserversRpc]
    private void ClientStoreTile(Tile spawnedTile, int x, int z, Vector3 thisVec, List<Tile> lastRow, List<Tile> thisRow)
    {
        Debug.Log("OBSERVER CHECK");
        Vector3 startPos = transform.position + input;
        spawnedTile.gameObject.transform.SetScale(new Vector3(tileScale, tileScale, tileScale));
        spawnedTile.transform.RotateAround(startPos, Vector3.up, Roatation);
        spawnedTile.name = $"Tile {x} {z}";
        spawnedTile.gameObject.name = $"Tile {x} {z}";
        if (z > 0)
        {
            // start is 0 on odd rows and -1 on even rows. On row 2, x=0 skips SL and takes
            // lastRow[0] as SR. On row 1, x=3 takes lastRow[3] and lastRow[4].
            int start = (z % 2) - 1;
            if (start == 0 || x > 0)
            {
                spawnedTile.SetAdjacency("SL", lastRow[start + x], true);
            }
            if (start == -1 || x < iteration - 1)
            {
                spawnedTile.SetAdjacency("SR", lastRow[start + 1 + x], true);
            }
        }
        if (x > 0)
        {
            spawnedTile.SetAdjacency("L", thisRow[x - 1], true);
        }

        spawnedTile.SetType(CheckType(z, x));
    }

    public void GenerateBoard()
    {
        Debug.Log("GEN 3");
        GenerateTileServer();
    }
}
