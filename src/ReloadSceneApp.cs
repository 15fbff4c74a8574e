/*
 * Reloads the active scene by its build index when the controller app button or N is pressed,
 * which restarts all of the scene's objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneApp : MonoBehaviour {

    void Update()
    {
        if (GvrController.AppButtonDown || Input.GetKeyDown(KeyCode.N))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
