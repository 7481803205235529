/*
 * Loads scenes by name, either directly or through the loading scene. LoadGame and LoadMenu store
 * the destination under the NextLevel PlayerPrefs key, and LoadingScreen reads that key on start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public static event Action OnGameStartLoading;
    public static event Action OnMenuStartLoading;

    [SerializeField]
    private string _gameSceneName = "Game";
    [SerializeField]
    private string _menuSceneName = "Menu";
    [SerializeField]
    private string _loadingSceneName = "Loading";

    public void Load(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public void Restart()
    {
        // Reloading the active scene by name restarts the current level from scratch.
        Load(SceneManager.GetActiveScene().name);
    }

    public void LoadGame()
    {
        // The key must be written before the loading scene starts, because LoadingScreen reads it
        // in its Start.
        PlayerPrefs.SetString("NextLevel", _gameSceneName);
        Load(_loadingSceneName);
    }

    public void LoadMenu()
    {
        PlayerPrefs.SetString("NextLevel", _menuSceneName);
        Load(_loadingSceneName);
    }
}
