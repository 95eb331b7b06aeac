/*
 * Clicking this UI element reloads the first of the currently loaded scenes.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData data)
	{
		SceneManager.LoadScene (SceneManager.GetSceneAt (0).name);
	}

	void Update()
	{
	}
}
