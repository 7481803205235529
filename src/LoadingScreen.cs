/*
 * Reads the scene name stored under NextLevel and loads it in the background while filling a
 * progress bar. It then lets the new scene activate once loading is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    [HideInInspector] 
    public string SceneToLoadName;
    
    [SerializeField] 
    private Image _progressBar;

    private void Start()
    {
        var levelName = PlayerPrefs.GetString("NextLevel");
        LoadAsync(levelName);
    }

    public void LoadAsync(string levelName)
    {
        StartCoroutine(LoadAsyncCoroutine(levelName));
    }

    private IEnumerator LoadAsyncCoroutine(string levelName)
    {
        AsyncOperation asyncLoading = SceneManager.LoadSceneAsync(levelName);
        // While activation is held back, Unity stops reporting progress at 0.9, and isDone stays
        // false until activation is allowed.
        asyncLoading.allowSceneActivation = false;
        
        while(!asyncLoading.isDone)
        {
            // Dividing by 0.9 stretches the held range to a full bar: a reported 0.45 shows as
            // 0.5, and 0.9 shows as 1.
            float progress = Mathf.Clamp01(asyncLoading.progress / 0.9f);

            UpdateProgressBar(progress);
            
            // Progress of 0.9 means only activation remains, so the coroutine allows it and stops,
            // leaving the bar full.
            if(asyncLoading.progress == 0.9f)
            {
                asyncLoading.allowSceneActivation = true;
                yield break;
            }

            yield return null;
        }
    }

    private void UpdateProgressBar(float value)
    {
        _progressBar.fillAmount = value;
    }
}
