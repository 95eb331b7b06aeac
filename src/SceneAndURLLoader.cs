/*
 * Loads scenes or opens URLs on request, switching off the pause menu found among this object's
 * children before any scene change.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneAndURLLoader : MonoBehaviour
{
    private PauseMenu m_PauseMenu;
    private void Awake()
    {
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

    public void SceneLoad(string sceneName)
    {
	    m_PauseMenu.MenuOff();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
