using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    private GamePiece myPiece;
    private bool pieceChosen;
    private TextMeshProUGUI gameText;

    private void Awake()
    {
        instance = this;
    }

    public static bool IsMyTurn(int playerNum)
    {
        return BootstrapNetworkManager.getTurn() == playerNum;
    }

    /*
     * TileAction(Tile tile)
     *  - on this player's turn: the first click places the piece, a click on the piece's tile chooses it
     *      and rolls its movement, a click on a tile within that movement moves the chosen piece and ends the turn
     */
    public static void TileAction(Tile tile)
    {
        if (!IsMyTurn(MainMenuManager.GetPlayerNum()))
        {
            return;
        }

        if (instance.myPiece == null)
        {
            GameObject spawned = Instantiate(MainMenuManager.GetGamePiece(), tile.transform.position, Quaternion.identity);
            BootstrapNetworkManager.SpawnObj(spawned);
            instance.myPiece = spawned.GetComponent<GamePiece>();
            instance.myPiece.SetOccupying(tile);
        }
        else if (tile == instance.myPiece.GetOccupying())
        {
            instance.myPiece.SaveOrigin();
            instance.myPiece.RandomizeMovement(1, 7);
            instance.pieceChosen = true;
        }
        else if (instance.pieceChosen && instance.myPiece.GetOccupying().GetTilesWithin(instance.myPiece.GetMovement()).Contains(tile))
        {
            instance.myPiece.transform.position = tile.transform.position;
            instance.myPiece.SetOccupying(tile);
            instance.pieceChosen = false;
            BootstrapNetworkManager.TakeTurn();
        }
    }

    //keeps the text and writes whose turn it is into it
    public static void SetGameText(TextMeshProUGUI text)
    {
        instance.gameText = text;
        text.SetText($"Player {BootstrapNetworkManager.getTurn()}'s turn");
    }

    //writes the turn again into the kept text
    public static void UpdateGameText()
    {
        if (instance.gameText != null)
        {
            SetGameText(instance.gameText);
        }
    }
}
