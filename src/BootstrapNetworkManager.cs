using FishNet.Object;
using FishNet.Managing.Scened;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using FishNet.Connection;
using FishNet.Component.Spawning;
using FishNet.Object.Helping;
using FishNet.Utility.Constant;
using FishNet.Utility.Extension;
using UnityEngine.SceneManagement;
using TMPro;
using FishNet.Object.Synchronizing;

public class BootstrapNetworkManager : NetworkBehaviour
{
    private static BootstrapNetworkManager instance;

    public readonly SyncVar<int> turnIndex = new SyncVar<int>(1);

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /*
   * ChangeNetworkScene()
   *  - takes in the name of the scene being changed to, and 
   *      all the scenes being closed
   *  - calls the CloseScenes() and SceneLoadData() to take those arguments 
   *      so we can close the scenes we don't need for loading the game
   */
    //  - note NetworkScene differences compared to SceneManager
    /*
     * NOTE: base.SceneManager refers to the networking functions
     *      while UnityEngine.SceneManagement.SceneManager is used for offline functions
     */
    public static void ChangeNetworkScene(string sceneName, string[] scenesToClose)
    {
        instance.CloseScenes(scenesToClose);

        SceneLoadData sceneLoadData = new SceneLoadData(sceneName);

        NetworkConnection[] clients = instance.ServerManager.Clients.Values.ToArray();

        instance.SceneManager.LoadConnectionScenes(clients, sceneLoadData);
    }

    public static void SpawnObj(GameObject obj)
    {
        instance.Spawn(obj);
        obj.SetActive(true);
    }

    //sets the turn of the board and rpc calls the turns
    public static void TakeTurn()
    {
        Debug.Log("Called! ");
        Debug.Log("Called! from:");
        int turn = 2;
        if (instance.turnIndex.Value == 2)
        {
            turn = 1;
        }
        instance.turnIndex.Value = turn;
        instance.TurnRPC();
    }
    //return the turn that the board contains
    public static int getTurn()
    {
        Debug.Log(string.Format("Turn: {0}", instance.turnIndex.Value));
        return instance.turnIndex.Value;
    }

    public static void PlayerJoined(string playerName)
    {
        Debug.Log("PLAYERJOINEDMSG");
        instance.PlayerJoinedServerMsg(playerName);
    }

      // - RPC for updating the turn across all clients
    [ServerRpc(RequireOwnership =false)] private void TurnRPC()
    {
        TurnObserverRPC();
    }

    [ObserversRpc] private void TurnObserverRPC()
    {
        GameManager.UpdateGameText();
    }

    [ServerRpc(RequireOwnership = false)] private void PlayerJoinedServerMsg(string playerName)
    {
        Debug.Log("Server Joined Message");
        PlayerJoinedObserverMsg(playerName);
    }

    [ObserversRpc] private void PlayerJoinedObserverMsg(string playerName)
    {
        Debug.Log("OBServer Joined Message");
        MainMenuManager.AddPlayerToList(playerName);
    }

    /*
  * CloseScenes()
  *  - Our intended design is for the Start Menu scenes to be contained in 
  *        one scene List (os I need to send scenes in array of scenes ) 
  *  - This is so we can keep our game clear of the extra ui elements that we don't need when in the 
  *        game scene
  *  - This is the server rpc (should we have any events that are used server-side?)
  *      NOTE: - needs to be called first so none of the clients try to load the gameboard. This means we
  *                also need to add a trigger to distribute the host id to the clients accross listeners so they
  *                can load into scenes that the server tells them to as well
  * 
  */

    [ServerRpc(RequireOwnership = false)] private void CloseScenes(string[] scenesToClose)
    {
        CloseScenesObserver(scenesToClose);
    }

    /*
     * CloseScenesObserver()
     *  - Observer rpc (def. more of an event runner) 
     *  - Since all clients will need to load the game scene,
     *          we will need this to be across our observers
     */
    [ObserversRpc] private void CloseScenesObserver(string[] scenesToClose)
    {
        foreach (String scene in scenesToClose)
        {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
        }
    }

}
