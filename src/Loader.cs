using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    // GameOver froze time, and a loaded scene keeps the time scale: start it again.
    private void Awake()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Instance wrappers let UI buttons, which need instance methods, reach the static helpers.
    /// </summary>
    public void LoadScene(string scene)
    {
        Load(scene);
    }
    public void Quit()
    {
        QuitGame();
    }
    /// <summary>
    /// Static so other scripts can switch scenes without a Loader instance.
    /// </summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public static void QuitGame()
    {
        Application.Quit();
    }
}
