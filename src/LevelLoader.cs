using UnityEngine;
using UnityEngine.SceneManagement;

// Loads the study's scenes by build index; on a GameObject named "LevelLoader", created by the first scene and kept across scenes.
public class LevelLoader : MonoBehaviour
{
    public static LevelLoader Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLevel(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
