/*
 * A menu button handler that loads the Town scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Start : MonoBehaviour {
	
    public void StartGame()
    {
        SceneManager.LoadScene("Town");
    }

}
