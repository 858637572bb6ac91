/*
 * Keeps a static instance, caps the frame rate at 60 and additively loads the Title scene, making
 * it the active scene once it has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AD : MonoBehaviour
{
    public static AD instance;

    void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;
        SceneLoad("Title", true);
    }

    public void SceneLoad(string SceneName, bool activeScene)
    {
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
        if (activeScene)
        {
            Scene scene = SceneManager.GetSceneByName(SceneName);
            StartCoroutine(SceneActive(scene));
        }
    }
    IEnumerator SceneActive(Scene scene)
    {
        // SetActiveScene needs a loaded scene, so this waits one frame at a time until isLoaded
        // turns true.
        while (!scene.isLoaded)
        {
            yield return true;
        }
        SceneManager.SetActiveScene(scene);
    }
}
