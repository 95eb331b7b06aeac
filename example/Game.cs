// The start's builder of "SceneNewRandom": the game scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void BuildGame()
    {
    }
}
