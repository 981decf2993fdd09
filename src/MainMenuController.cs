using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Forces a square 1080 by 1080 window when the menu starts.
        Screen.SetResolution(1080, 1080, FullScreenMode.FullScreenWindow);
    }
}
