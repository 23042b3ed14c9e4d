/*
 * Parents the main camera to the locally owned player object and lets the owner turn it while
 * holding the middle mouse button. Copies owned by other clients disable this component in
 * OnStartClient. The owner also registers with MainMenuManager, which uses its exit and start
 * buttons.
 */
using FishNet.Object;
using FishNet.Managing.Scened;
using UnityEngine;
using TMPro;
using Steamworks;
using FishNet.Connection;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : NetworkBehaviour
{
    CharacterController characterController;
    Camera playerCamera;
    Vector3 moveDirection = Vector3.zero;
    [SerializeField] private float camSpeed;
    [SerializeField] private TextMeshProUGUI turn_text;
    [SerializeField] public Button exit_button;
    [SerializeField] public Button start_button;

    bool middleClicked;

    float rot_x;
    float rot_y;


    public override void OnStartClient()
    {
        base.OnStartClient();
        if (base.IsOwner)
        {
            playerCamera = Camera.main;
            playerCamera.transform.position = transform.position;
            playerCamera.transform.rotation = transform.rotation;
            rot_x = transform.rotation.eulerAngles.x;
            rot_y = transform.rotation.eulerAngles.y;
            // As a child, the camera turns with the rotation set in LateUpdate.
            playerCamera.transform.SetParent(transform);
            start_button.onClick.AddListener(HandleStartButton);
            MainMenuManager.SetPlayerController(this);
        }
        else
        {
            // Disabling stops Update and LateUpdate on non-owned copies, so mouse input turns only
            // the local player.
            gameObject.GetComponent<PlayerController>().enabled = false;
        }
    }

    void Start()
    {
        characterController = GetComponent<CharacterController>();
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(2))
        {
            middleClicked = true;
        }
        if(Input.GetMouseButtonUp(2))
        {
            middleClicked = false;
        }
        if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
        {
        }
    }
    void LateUpdate()
    {
        if(middleClicked)
        {
            // Gives GameManager this player's turn text on each frame the middle button is held.
            GameManager.SetGameText(turn_text);
            // Each axis unit turns two degrees; a Mouse Y of 1.5 adds 3 degrees of pitch.
            rot_x += Input.GetAxis("Mouse Y") * 2;
            rot_y -= Input.GetAxis("Mouse X") * 2;
            transform.rotation = Quaternion.Euler(rot_x, rot_y, 0);
        }
    }
    private void HandleStartButton()
    {
        Debug.Log("Start pressed");
        // If no Board exists, found is null and GenerateBoard throws.
        Board found = FindObjectOfType<Board>();
        Debug.Log(string.Format("Found: {0}", found));
        found.GenerateBoard();
        start_button.gameObject.SetActive(false);
    }

}
