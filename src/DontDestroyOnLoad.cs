/*
 * Keeps its GameObject alive across scene loads and destroys it once the scene picked by
 * caseToDestroy is loaded.
 */
using UnityEngine;
using com.eltetro;

/// <summary>
/// Survives scene loads until the scene chosen by caseToDestroy is loaded.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    public DestroyCase caseToDestroy;

	void Awake () 
    {
        DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// Unity passes the loaded scene's build index. A caseToDestroy value other than board or menu
    /// leaves the object alive.
    /// </summary>
    void OnLevelWasLoaded(int index)
    {
        switch (caseToDestroy)
        {
            case DestroyCase.board:
                if(index == GameScene.BOARD.index)
                {
                    Destroy(gameObject);
                }
                break;
            case DestroyCase.menu:
                if(index == GameScene.MENU.index)
                {
                    Destroy(gameObject);
                }
                break;
        }
    }
}
