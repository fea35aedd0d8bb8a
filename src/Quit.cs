/*
 * Exits the running application when QuitGame is called. In the editor Application.Quit has no
 * effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
    public void QuitGame()
    {

        Application.Quit();
    }
}
