using UnityEngine;
using System;
using FishNet.Object;
using GameKit.Dependencies.Utilities;

public class GamePiece : NetworkBehaviour
{
    //Init value for moves
    [SerializeField] private int max_movement = 6;
    public int playerTeam;

    private Vector3 _originPos = Vector3.zero;
    private Quaternion _originRot = Quaternion.identity;

    //Collision values for debugging
    private GamePiece _collided;
    private Tile _occupying;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    //Collision3D - check if 3d pieces collide
    void OnCollisionEnter(Collision collisionInfo)
    {
        //Handle is my turn already
        //if impact was moving and forceful:
        if(collisionInfo.relativeVelocity.magnitude > 5)
        {
            if(collisionInfo.gameObject.TryGetComponent<GamePiece>(out _collided))
            {
                if(GameManager.IsMyTurn(MainMenuManager.GetPlayerNum()))
                {
                    _originPos = _collided.GetOriginPosition();
                    _collided.transform.rotation = new Quaternion(180, 0, 0, 0);
                }
            }
        }
    }
    /*
     * RandomizeMovement(float min, float max)
     * 
     * - Randomize movement from a min to a max value for the game piece based on what is passed in
     * 
     * params: float min, float max - min/max values for random
     * 
     * returns - the move value selected
     */
    public int RandomizeMovement(float min, float max)
    {
        int selected_val = (int)Math.Floor(UnityEngine.Random.Range(min, max));

        max_movement = selected_val;
        Debug.Log(selected_val);

        return selected_val;
    }
    /*
     * GetMovement() - getter for the Value of movement
     */
    public int GetMovement()
    {
        return max_movement;
    }

    /*
     * On mouse down - handle function for player click of game piece.
     *  We are handling this in the select tile action
     */
    void OnMouseDown()
    {
        GameManager.TileAction(_occupying);
    }
    /*
     * SaveOrigin - passed in when the piece is chosen. Used to store origin rotation and origin position to use later
     */
    public void SaveOrigin()
    {
        _originRot = Transforms.GetRotation(transform, false); //think we will need this for turning pieces for true collisions A>B
        _originPos = Transforms.GetPosition(transform, false);
    }
    /*
     * Default getter for originRotation
     */
    public Quaternion GetOriginRotation()
    {
        return _originRot;
    }
    /*
     * Default getter for originPosition
     */
    public Vector3 GetOriginPosition()
    {
        return _originPos;
    }
    /*
     * Sets the tile that the game piece is occupying (can be removed in highlight manager when refactoring)
     */
    public void SetOccupying(Tile inTile)
    {
        _occupying = inTile;
    }
    /*
     * Getter for the tile that the game piece is occupying
     */
    public Tile GetOccupying()
    {
        return _occupying;
    }
}
