/*
 * Switches between the Main scene's sub-screens so only one GameObject in sceneList is active, and
 * returns to Preload if that scene is missing.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Gravitons.UI.Modal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PopupType = LoadingScene.PopupType;

public class MainController : MonoBehaviour
{
    public static MainController Instance;

    [SerializeField] GameObject[] sceneList;

    private void Start()
    {
        if (Preload.Instance == null)
        {
            SceneManager.LoadScene("Preload");
            return;
        }
        Instance = this;
    }

    public void ChangeScene(int _nextSceneIndex)
    {
        // All screens are hidden first, so an index outside sceneList throws after every screen is
        // already inactive.
        foreach (GameObject scene in sceneList)
            scene.SetActive(false);

        sceneList[_nextSceneIndex].SetActive(true);
    }
}
