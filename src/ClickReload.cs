using UnityEngine;
using UnityEngine.SceneManagement;

public class ClickReload : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (GvrControllerInput.ClickButtonDown)
        {
            // The active scene reloads, which resets all game state.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
	}
}
