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
    /// Unity does not call this name itself; it runs only if something else invokes it with the
    /// loaded scene index.
    /// </summary>
    void OnSceneWasLoaded(int index)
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
