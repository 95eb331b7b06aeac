// A small replacement for the sample assets' pause menu: only MenuOff, which SceneAndURLLoader calls.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public GameObject menu;

    public void MenuOff()
    {
        if (menu != null) menu.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
    }
}
