using System.IO;
using UnityEngine;

// Writes every answer and time of the study to the participant's log file, one file a run.
// Created by the study's first scene and kept across scenes.
public class LoggerManager : MonoBehaviour
{
    public static LoggerManager Instance { get; private set; }
    public string LogFilePath { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        LogFilePath = Path.Combine(Application.persistentDataPath, "log_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt");
    }

    public void Log(string message)
    {
        File.AppendAllText(LogFilePath, message + System.Environment.NewLine);
        Debug.Log(message);
    }
}
