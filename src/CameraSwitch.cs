using UnityEngine;

public class CameraSwitch : MonoBehaviour
{
    [SerializeField] private GameObject cam1;
    [SerializeField] private GameObject cam2;

    // Start is called before the first frame update
    void Start()
    {
        if (MainMenuManager.GetPlayerNum() == 1)
        {
            
            cam1.SetActive(true);
        }
        else
        {
            
            cam2.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
