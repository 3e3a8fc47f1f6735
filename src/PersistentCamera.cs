/*
 * Keeps this object alive across scene loads until the opposite scene loads. Started in the menu
 * scene, it survives until the board loads; started in any other scene, it survives until the menu
 * loads.
 */
using UnityEngine;

using com.eltetro;

public class PersistentCamera : MonoBehaviour
{
    private string loadedLevelName = string.Empty;
    private string targetLevelName = string.Empty;

	void Start()
    {
        loadedLevelName = Application.loadedLevelName;

        // Decided once in Start from the scene in which the object first started.
        if (loadedLevelName == GameScene.MENU.id)
        {
            targetLevelName = GameScene.BOARD.id;
        }
        else
        {
            targetLevelName = GameScene.MENU.id;
        }

        DontDestroyOnLoad(gameObject);
	}

    void OnLevelWasLoaded(int level)
    {
        // Scenes loaded in between leave the object alive.
        if(Application.loadedLevelName == targetLevelName)
        {
            Destroy(gameObject);
        }
    }
}
