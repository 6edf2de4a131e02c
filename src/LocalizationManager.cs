using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Gives each scene's texts from StreamingAssets/localization.txt: an entry a line, scene, key and text separated by tabs.
// Created by the study's first scene and kept across scenes.
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance { get; private set; }
    private readonly Dictionary<(string, string), string> texts = new();

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "localization.txt")))
        {
            string[] parts = line.Split('\t');
            if (parts.Length == 3)
            {
                texts[(parts[0], parts[1])] = parts[2];
            }
        }
    }

    public string GetText(string scene, string key)
    {
        if (texts.TryGetValue((scene, key), out string text))
        {
            return text;
        }
        Debug.LogWarning($"No text for {key} in {scene}");
        return key;
    }
}
