/*
 * Cycles through a set of objects so that after each step only one of them is active, and shows
 * the active object's name in a text label.
 */
using UnityEngine.UI;
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;
    
    private int m_CurrentActiveObject;

    private void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }
    
    public void NextCamera()
    {
        // Wraps to the first entry past the last one: with 3 objects, index 2 goes to 0.
        var nextactiveobject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        for (var i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive (i == nextactiveobject);
        }
        
        m_CurrentActiveObject = nextactiveobject;

        text.text = objects[m_CurrentActiveObject].name;
    }
}
