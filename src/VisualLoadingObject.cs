/*
 * Shows a spinning loading indicator that survives scene loads. It appears when the MAIN context
 * dispatches PRELOAD and rotates every frame. After each level load it finds a camera by name,
 * then sits 10 units along world forward from it. Once such a camera is found outside the INTERRIM
 * scene, it hides its renderer.
 */
using UnityEngine;
using com.eltetro;
using System.Collections;

public class VisualLoadingObject : MonoBehaviour
{
    private GameObject cam;

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void OnEnable()
    {
        GameScene.MAIN.contextDispatcher.AddListener(MainEvent.PRELOAD, StartDisplay);
    }

    public void OnDisable()
    {
        GameScene.MAIN.contextDispatcher.RemoveListener(MainEvent.PRELOAD, StartDisplay);
    }

    private void StartDisplay()
    {
        this.GetComponent<Renderer>().enabled = true;
    }

    void Update()
    {
        // Rotates one degree per frame around local z, so the spin speed depends on the frame
        // rate.
        transform.Rotate(Vector3.forward);
        if (cam != null)
        {
            transform.position = cam.transform.position + Vector3.forward * 10;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        // Runs Init at the end of the frame in which the level finished loading.
        yield return new WaitForEndOfFrame();
        Init();
    }

    IEnumerator MakeInvisible()
    {
        yield return new WaitForSeconds(0);
        GetComponent<Renderer>().enabled = false;
    }

    void Init()
    {
        if (Application.loadedLevelName == GameScene.MENU.id)
        {
            cam = GameObject.Find("aquarium.camera");
            gameObject.layer = LayerMask.NameToLayer("aquarium");
        }
        else if (Application.loadedLevelName == GameScene.BOARD.id)
        {
            cam = GameObject.Find("board.mainCamera");
            gameObject.layer = LayerMask.NameToLayer("Default");
        }

        // Without a camera, Init retries at the end of every frame. In a scene other than MENU or
        // BOARD, cam keeps its previous value, which Unity reports as null once that camera has
        // been destroyed.
        if (cam == null)
        {
            StartCoroutine(Wait());
        }
        else if (Application.loadedLevelName != GameScene.INTERRIM.id)
        {
            StartCoroutine(MakeInvisible());
        }
    }
}
