// Stand-in for FishNet, not the library: networking between machines is not rebuilt. It runs as host,
// the server and this process's one client together, so an RPC call runs its method in place.
using System.Collections.Generic;
using System.Linq;
using FishNet.Component.Spawning;
using FishNet.Connection;
using FishNet.Managing;
using UnityEngine;

namespace FishNet.Object.Helping { }
namespace FishNet.Utility.Constant { }
namespace FishNet.Utility.Extension { }

namespace FishNet.Connection
{
    public class NetworkConnection { }
}

namespace FishNet.Object.Synchronizing
{
    public class SyncVar<T>
    {
        public T Value { get; set; }
        public SyncVar(T initialValue) { Value = initialValue; }
    }
}

namespace FishNet.Object
{
    public class ServerRpcAttribute : System.Attribute
    {
        public bool RequireOwnership = true;
    }

    public class ObserversRpcAttribute : System.Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        internal NetworkConnection owner;
        private static NetworkManager NetworkManager => FindObjectOfType<NetworkManager>();
        /// <summary>
        /// The manager is whichever active NetworkManager FindObjectOfType returns, not the one the
        /// object was spawned by as in FishNet.
        /// </summary>
        public bool IsOwner => owner != null && owner == NetworkManager.ClientManager.Connection;
        public ServerManager ServerManager => NetworkManager.ServerManager;
        public Managing.Scened.SceneManager SceneManager => NetworkManager.SceneManager;
        public virtual void Awake() { }
        public virtual void OnStartClient() { }
        public void Spawn(GameObject go, NetworkConnection ownerConnection = null) => ServerManager.Spawn(go, ownerConnection);
    }
}

namespace FishNet.Managing
{
    public class NetworkManager : MonoBehaviour
    {
        public ServerManager ServerManager { get; }
        public ClientManager ClientManager { get; }
        public Scened.SceneManager SceneManager { get; } = new Scened.SceneManager();

        public NetworkManager()
        {
            ServerManager = new ServerManager(this);
            ClientManager = new ClientManager(this);
        }
    }

    public class ServerManager
    {
        private readonly NetworkManager networkManager;
        public Dictionary<int, NetworkConnection> Clients { get; } = new Dictionary<int, NetworkConnection>();
        public bool Started { get; private set; }
        internal ServerManager(NetworkManager networkManager) { this.networkManager = networkManager; }

        /// <summary>
        /// This only sets the flag; no transport starts, unlike FishNet.
        /// </summary>
        public bool StartConnection() => Started = true;

        public bool StopConnection(bool sendDisconnectMessage)
        {
            Clients.Clear();
            Started = false;
            return true;
        }

        // runs OnStartClient of the object's NetworkBehaviours once this process's client is started
        public void Spawn(GameObject go, NetworkConnection ownerConnection = null)
        {
            // OnStartClient runs at once and in place. In FishNet, spawning goes over the network
            // through a NetworkObject, and each client runs its callbacks later.
            foreach (Object.NetworkBehaviour behaviour in go.components.OfType<Object.NetworkBehaviour>())
            {
                behaviour.owner = ownerConnection;
                if (networkManager.ClientManager.Started) behaviour.OnStartClient();
            }
        }
    }

    public class ClientManager
    {
        private readonly NetworkManager networkManager;
        public NetworkConnection Connection { get; private set; }
        public bool Started { get; private set; }
        internal ClientManager(NetworkManager networkManager) { this.networkManager = networkManager; }

        // with this process's server started, the client connects to it and the scene's PlayerSpawner spawns its player
        public bool StartConnection()
        {
            Started = true;
            Connection = new NetworkConnection();
            if (!networkManager.ServerManager.Started) return true;
            networkManager.ServerManager.Clients[networkManager.ServerManager.Clients.Count] = Connection;
            UnityEngine.Object.FindObjectOfType<PlayerSpawner>()?.SpawnPlayer(networkManager.ServerManager, Connection);
            return true;
        }

        public bool StopConnection()
        {
            Started = false;
            return true;
        }
    }
}

namespace FishNet.Managing.Scened
{
    public class SceneLoadData
    {
        public string SceneName { get; }
        public SceneLoadData(string sceneName) { SceneName = sceneName; }
    }

    public class SceneManager
    {
        /// <summary>
        /// The conns are ignored, and the scene is loaded in this process for everyone.
        /// </summary>
        public void LoadConnectionScenes(NetworkConnection[] conns, SceneLoadData sceneLoadData) =>
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneLoadData.SceneName);
    }
}

namespace FishNet.Component.Spawning
{
    // spawns a player for each client that connects
    public class PlayerSpawner : MonoBehaviour
    {
        [SerializeField] private GameObject _playerPrefab;

        internal void SpawnPlayer(ServerManager serverManager, NetworkConnection connection)
        {
            GameObject player = Instantiate(_playerPrefab, transform.position, transform.rotation);
            player.SetActive(true);
            serverManager.Spawn(player, connection);
        }
    }
}
