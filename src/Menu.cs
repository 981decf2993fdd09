/*
 * Parameterless handlers, suited to UI buttons, that load the menu, main game or credits scene by
 * name, or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public void menu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void maingame()
    {
        SceneManager.LoadScene("maingame");
    }

    public void credit()
    {
        SceneManager.LoadScene("Credits");
    }

    public void quit()
    {
        Application.Quit();
    }


}
