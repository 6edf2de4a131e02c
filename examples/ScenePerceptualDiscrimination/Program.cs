// Plays Room2ScenePerceptualDiscrimination as Unity's player would, through the stand-in's host part (stubs/UnityEngine/Player.cs):
// the participant's clicks come from the arguments, in order: start, info, lure1, lure2, target, next.
using System;
using System.IO;
using TMPro;
using UnityEngine;

// The study's first scene: the managers that every later scene uses.
Player.Add<LoggerManager>("LoggerManager");
Player.Add<LocalizationManager>("LocalizationManager");
Player.Add<LevelLoader>("LevelLoader");
Player.Step();

// The scene, as its serialized fields need: three scenes to choose from, the dialogue, the next button, the changed part and its highlight.
Player.Load(Array.IndexOf(Player.scenes, "Room2ScenePerceptualDiscrimination"));
GameObject target = Player.Image("Target", "Room2_scene_target.png", -600), lure1 = Player.Image("Lure1", "Room2_scene_lure1.png", 0), lure2 = Player.Image("Lure2", "Room2_scene_lure2.png", 600);
var dialogueText = Player.Add<TextMeshProUGUI>("DialogueBox");
GameObject nextButton = new("NextButton"), changedPart = new("ChangedPart");
nextButton.SetActive(false);
changedPart.SetActive(false);
var highlight = Player.Add<UIAnimationController>("ChangedPartHighlight");
Player.Add<Animator>(highlight.gameObject);
var scene = Player.Add<ScenePerceptualDiscrimination>("ScenePerceptualDiscrimination", "target", target, "lure1", lure1, "lure2", lure2,
    "dialogueBox", dialogueText, "dialogueText", dialogueText, "uiAnimationController", highlight, "nextButton", nextButton,
    "changedPart", changedPart, "startPanel", new GameObject("StartPanel"));
Player.Step();

foreach (string click in args)
{
    switch (click)
    {
        case "start": scene.onStartClicked(); break;
        case "info": scene.StartInfoTimer(); Player.Step(1f); scene.EndInfoTimer(); break;
        case "lure1": scene.IncorrectScene(lure1); scene.OnLure1Clicked(); break;
        case "lure2": scene.IncorrectScene(lure2); scene.OnLure2Clicked(); break;
        case "target": scene.CorrectScene(target); scene.OnTargetClicked(); break;
        case "next": scene.StopTimer(); break;
        default: Console.WriteLine($"Unknown click: {click}"); continue;
    }
    Player.Step(1f);
    // The participant reads the feedback, then closes it.
    if (dialogueText.gameObject.activeSelf)
    {
        Console.WriteLine(dialogueText.text);
        scene.HideDialog();
    }
}

Console.WriteLine("Log: " + LoggerManager.Instance.LogFilePath);
foreach (string line in File.ReadAllLines(LoggerManager.Instance.LogFilePath)) Console.WriteLine(line);
