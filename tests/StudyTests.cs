/*
 * Tests the study's scripts by playing each task through Player. Open resets Player, adds the
 * three managers, steps one frame so they wake, and makes the named scene active. Each test then
 * builds that scene's objects with Player.Add, which sets serialized fields by name. It steps
 * frames and calls the scripts' click handlers directly. It asserts on which objects are active,
 * the dialogue text, Animator triggers, the active build index and the lines of the log file.
 * Helpers such as SceneMnemonic, ObjectPerceptual and ScenePerceptual build a task's scene and
 * return its parts as a tuple.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (Time, the active scene, the managers' Instance): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each task played as Unity's player plays it: its scene built as its fields need, with the managers, started and clicked.
public class StudyTests
{
    // The study's first scene makes the managers that every later scene uses; then the named scene opens.
    private static void Open(string scene)
    {
        // Reset destroys every object, clears routines, sets the clock to 0 and points
        // persistentDataPath at a new temporary folder, so nothing from an earlier test is left in
        // play.
        Player.Reset();
        Player.Add<LoggerManager>("LoggerManager");
        Player.Add<LocalizationManager>("LocalizationManager");
        Player.Add<LevelLoader>("LevelLoader");
        // The managers' Awake runs only at a Step, so this frame is what sets each Instance, marks
        // the managers kept with DontDestroyOnLoad, reads localization.txt and fixes the log path.
        Player.Step();
        // Load destroys only root objects that are not kept, so the three managers survive into
        // the named scene. An unknown name makes IndexOf return -1, and scenes[-1] then throws.
        Player.Load(Array.IndexOf(Player.scenes, scene));
    }

    /// <summary>
    /// File.ReadAllLines throws if the file does not exist yet, and LoggerManager only creates the
    /// file on its first Log call, so call this only after something has been logged.
    /// </summary>
    private static string[] Log() => File.ReadAllLines(LoggerManager.Instance.LogFilePath);
    /// <summary>
    /// Expected texts are looked up under the active scene's name rather than written out, so the
    /// tests follow localization.txt. A missing entry returns the key itself and logs a warning.
    /// </summary>
    private static string Text(string key) => LocalizationManager.Instance.GetText(SceneManager.GetActiveScene().name, key);
    /// <summary>
    /// The build index comes from Player.scenes: Consent is 0, ParticipantID is 1, then six tasks
    /// for each room from Room2 on. Room r's task t has index 2 + (r - 2) * 6 + t, so
    /// Room10ObjectPerceptualDiscrimination is 2 + 48 + 5 = 55.
    /// </summary>
    private static int ActiveScene() => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Reads the anchoredPosition.x that Player.Image set, which is how the tests see where a
    /// script has placed a stimulus.
    /// </summary>
    private static float X(GameObject button) => button.GetComponent<RectTransform>().anchoredPosition.x;

    private static GameObject Hidden(string name)
    {
        // The object is deactivated at once, so a test can check that a script shows it. Its
        // behaviours do not wake while it is inactive, because Step only visits objects that are
        // activeInHierarchy.
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    // The dialogue box, hidden, with its text on it.
    private static TextMeshProUGUI Dialogue() => Player.Add<TextMeshProUGUI>(Hidden("DialogueBox"));

    /// <summary>
    /// UIAnimationController calls SetTrigger("Highlight") on the Animator of its own object, so
    /// this puts both components on one object. It returns the Animator because its triggers list
    /// is what the tests check. Passing that Animator for a UIAnimationController field works
    /// because Player.Add looks up the component of the field's type on the same object.
    /// </summary>
    private static Animator Animation(string name) => Player.Add<Animator>(Player.Add<UIAnimationController>(name).gameObject);

    private static StringWriter Console()
    {
        // Debug writes all its output to standard error, so redirecting standard error here lets a
        // test read the warnings. The redirection is not undone afterwards.
        var console = new StringWriter();
        System.Console.SetError(console);
        return console;
    }

    private static void Wait(float seconds)
    {
        // Steps 0.02-second frames until the given time has passed, so Wait(0.6f) runs about 30
        // frames and moves Time.time on by about 0.6 seconds. Coroutines waiting on WaitForSeconds
        // resume within that span.
        for (float waited = 0; waited < seconds; waited += 0.02f) Player.Step();
    }

    private static (SceneMnemonicDiscrimination task, TextMeshProUGUI dialogue, GameObject target, GameObject lure, GameObject next, GameObject original, Animator animator)
        SceneMnemonic(string scene)
    {
        Open(scene);
        // Sprite names become the logged stimulus filenames. Next and OriginalPart start hidden so
        // the test can see the script reveal them.
        var (target, lure, next, original) = (Player.Image("Target", "room_target.png"), Player.Image("Lure", "room_lure.png"), Hidden("Next"), Hidden("OriginalPart"));
        var (dialogue, animator) = (Dialogue(), Animation("OriginalHighlight"));
        // Field names must match the declared names exactly, including case as in "OriginalPart"
        // and "StartPanel", or Add throws ArgumentException. The one TextMeshProUGUI fills both
        // dialogue fields: a GameObject field gets its object, the text field gets the component
        // itself.
        var task = Player.Add<SceneMnemonicDiscrimination>("Task", "target", target, "lure", lure, "uiAnimationController", animator, "nextButton", next,
            "OriginalPart", original, "dialogueBox", dialogue, "dialogueText", dialogue, "StartPanel", new GameObject("StartPanel"));
        // This frame runs the task's Awake and Start, which is where the test expects the shown
        // stimulus to be chosen and logged.
        Player.Step();
        return (task, dialogue, target, lure, next, original, animator);
    }

    /// <summary>
    /// Room2 shows the lure. The first wrong click gives a retry message and no next button. The
    /// third gives the highlight message and shows both the next button and the original part. The
    /// Highlight trigger is checked only after one more frame.
    /// </summary>
    [Fact]
    public void Room2SceneMnemonicLureThriceShowsTheOriginalPart()
    {
        var room = SceneMnemonic("Room2SceneMnemonicDiscrimination");
        Assert.True(room.lure.activeSelf);
        room.task.Incorrect();
        Assert.Equal("Not quite: something in this room changed. Try again.", room.dialogue.text);
        Assert.False(room.next.activeSelf);
        room.task.Incorrect();
        room.task.Incorrect();
        Assert.Equal("The highlighted part shows the original that changed.", room.dialogue.text);
        Assert.True(room.next.activeSelf && room.original.activeSelf);
        Player.Step();
        Assert.Equal(new[] { "Highlight" }, room.animator.triggers);

        string[] log = Log();
        Assert.StartsWith("Room2SceneMnemonicDiscrimination has started at:", log[0]);
        Assert.Equal(new[] { "Target stimulus filename: room_target.png", "Lure1 stimulus filename: room_lure.png", "Lure stimulus shown" }, log[1..4]);
        Assert.Equal(Enumerable.Repeat("Incorrect: Lure Clicked", 3), log[4..7]);
        Assert.Contains(log, line => line.StartsWith("Total time spent on Room2SceneMnemonicDiscrimination:"));
    }

    /// <summary>
    /// Asserts that Room3 shows its target and a correct click opens no dialogue, and that Room4
    /// finds no spawn data entry, shows the lure and warns on standard error. The no-change click
    /// only gets a dialogue in Room2.
    /// </summary>
    [Fact]
    public void SceneMnemonicShowsWhatSpawnDataSaysAndGivesFeedbackInRoom2Alone()
    {
        var room3 = SceneMnemonic("Room3SceneMnemonicDiscrimination");
        Assert.True(room3.target.activeSelf);
        Assert.False(room3.lure.activeSelf);
        room3.task.Correct();
        Assert.False(room3.dialogue.gameObject.activeSelf || room3.next.activeSelf);
        Assert.Equal(new[] { "Target stimulus shown", "Correct: Target Clicked" }, Log()[3..5]);
        Assert.Contains(Log(), line => line.StartsWith("Total time spent on Room3SceneMnemonicDiscrimination:"));

        StringWriter console = Console();
        var room4 = SceneMnemonic("Room4SceneMnemonicDiscrimination");
        Assert.True(room4.lure.activeSelf);
        Assert.False(room4.target.activeSelf);
        Assert.Contains("Warning: Scene index not found in spawn data file", console.ToString());
        room4.task.clicked_nochange();
        room4.task.Incorrect();
        Assert.False(room4.dialogue.gameObject.activeSelf);
        // The test expects two separate click handlers in Room4 each to log a total time line.
        Assert.Equal(2, Log().Count(line => line.StartsWith("Total time spent on Room4SceneMnemonicDiscrimination:")));

        var room2 = SceneMnemonic("Room2SceneMnemonicDiscrimination");
        room2.task.clicked_nochange();
        Assert.Equal(Text("No_change"), room2.dialogue.text);
        Assert.Contains("Incorrect: No Changes Clicked", Log());
    }

    /// <summary>
    /// Confirm without a toggle shows the error and stays on consent. Yes opens the main menu and
    /// hides both consent and error. No calls Application.Quit, which only sets isPlaying to false,
    /// so later Steps do nothing.
    /// </summary>
    [Fact]
    public void ConsentLeadsToTheMainMenuWithYesAlone()
    {
        Open("Consent");
        GameObject taskInfo = new("TaskInfo"), participantInfo = new("ParticipantInfo"), consent = new("Consent"), mainMenu = new("MainMenu"), error = Hidden("Error");
        var (yes, no) = (Player.Add<Toggle>("Yes"), Player.Add<Toggle>("No"));
        var screens = Player.Add<ScreenManager>("ScreenManager", "taskInfoPanel", taskInfo, "mainMenu", mainMenu, "participantInfoPanel", participantInfo,
            "consentPanel", consent, "errorMessage", error, "yesToggle", yes, "noToggle", no);
        Player.Step();
        Assert.True(taskInfo.activeSelf);
        Assert.False(participantInfo.activeSelf || consent.activeSelf || mainMenu.activeSelf);
        screens.ShowParticipantInfo();
        Assert.True(participantInfo.activeSelf && !taskInfo.activeSelf);
        screens.ShowConsentForm();
        Assert.True(consent.activeSelf && !participantInfo.activeSelf);

        screens.OnConfirmClicked();
        Assert.True(error.activeSelf && !mainMenu.activeSelf);
        yes.isOn = true;
        screens.OnConfirmClicked();
        Assert.True(mainMenu.activeSelf);
        Assert.False(consent.activeSelf || error.activeSelf);
        (yes.isOn, no.isOn) = (false, true);
        screens.OnConfirmClicked();
        Assert.False(Application.isPlaying);
    }

    /// <summary>
    /// A 14-character ID shows the error and no scene change follows even after a frame. A
    /// 24-character ID hides the error and is logged. SceneManager.LoadScene only records a pending
    /// index, so the scene stays 1 until the next Step loads index 2, Room2Encoding.
    /// </summary>
    [Fact]
    public void AFullProlificIdIsLoggedAndOpensRoom2AtTheNextFrame()
    {
        Open("ParticipantID");
        var (input, error) = (Player.Add<TMP_InputField>("Input"), Hidden("Error"));
        var checker = Player.Add<ProlificIDChecker>("Checker", "inputField", input, "errorMessage", error);
        Player.Step();
        input.text = "5f1a2b3c4d5e6f";
        checker.checkProlificID();
        Player.Step();
        Assert.True(error.activeSelf);
        Assert.Equal(1, ActiveScene());

        input.text = "5f1a2b3c4d5e6f7a8b9c0d1e";
        checker.checkProlificID();
        Assert.False(error.activeSelf);
        Assert.Equal(1, ActiveScene());
        Player.Step();
        Assert.Equal("Room2Encoding", SceneManager.GetActiveScene().name);
        Assert.Equal(2, ActiveScene());
        Assert.Equal(new[] { "Prolific ID: 5f1a2b3c4d5e6f7a8b9c0d1e" }, Log());
    }

    /// <summary>
    /// Steps of one second: after 11 the camera's y angle is 132 and the gameplay is still hidden.
    /// The start panel then keeps the angle. After the start button, 29 steps leave both hidden and
    /// the 30th shows the gameplay, the first message and one Highlight trigger.
    /// </summary>
    [Fact]
    public void TheCameraTurnsOnceBeforeTheGameplayShowsAndRestartsAfterTheStartPanel()
    {
        Open("Room2Encoding");
        var (gameplay, panel, dialogue, animator) = (new GameObject("GameplayUI"), Hidden("StartPanel"), Dialogue(), Animation("Highlight"));
        var camera = Player.Add<Camera>("Main Camera");
        var turn = Player.Add<RotateCamera>(camera.gameObject, "gameplayUI", gameplay, "dialogueBox", dialogue, "dialogueText", dialogue, "uiAnimationController", animator);
        var start = Player.Add<StartMessage>("StartMessage", "startMessagePanel", panel, "rotateCameraScript", turn);
        for (int second = 0; second < 11; second++) Player.Step(1f);
        Assert.False(gameplay.activeSelf);
        Assert.Equal(132f, camera.transform.eulerAngles.y, 2);

        start.OpenPanelStart();
        Player.Step(1f);
        Assert.True(panel.activeSelf);
        Assert.Equal(132f, camera.transform.eulerAngles.y, 2);
        start.OnStartButtonClicked();
        for (int second = 0; second < 29; second++) Player.Step(1f);
        Assert.False(panel.activeSelf || gameplay.activeSelf);
        Player.Step(1f);
        Assert.True(gameplay.activeSelf && dialogue.gameObject.activeSelf);
        Assert.Equal(Text("first_msg"), dialogue.text);
        Assert.Equal(new[] { "Highlight" }, animator.triggers);
    }

    /// <summary>
    /// Confirm with no rating shows the error. A rating clears every toggle, hides the error and
    /// the scene image, opens the menu, shows the first info text and fires ObjectPDShow once.
    /// Toggle index 2 logs "3 clicked" because the toggles are named 1 to 5.
    /// </summary>
    [Fact]
    public void EncodingRatingsAreLoggedAndRevealTheStimuliInTurn()
    {
        Open("Room3Encoding");
        Toggle[] toggles = Enumerable.Range(1, 5).Select(i => Player.Add<Toggle>("Toggle" + i)).ToArray();
        GameObject[] images = Enumerable.Range(1, 3).Select(i => Hidden("StimulusImage" + i)).ToArray();
        GameObject[] texts = Enumerable.Range(1, 3).Select(i => Player.Add<Button>("StimulusText" + i).gameObject).ToArray();
        var (sceneImage, menu, error, info, animator) = (Player.Image("SceneMD", "room3.png"), Hidden("StimuliSelectionMenu"), Hidden("Error"), Player.Add<TextMeshProUGUI>("Info"), Player.Add<Animator>("Stimuli"));
        var fields = new List<object> { "SceneMD", sceneImage, "animator", animator, "infoMessage", info, "StimuliSelectionMenu", menu, "errorMessage", error };
        for (int i = 1; i <= 5; i++) fields.AddRange(new object[] { "Toggle" + i, toggles[i - 1] });
        for (int i = 1; i <= 3; i++) fields.AddRange(new object[] { $"stimuliButton{i}Img", images[i - 1], $"stimuliButton{i}Txt", texts[i - 1] });
        var view = Player.Add<ObjectView>("ObjectView", fields.ToArray());
        Player.Step();

        view.OnConfirmClicked();
        Assert.True(error.activeSelf && !menu.activeSelf);
        toggles[2].isOn = true;
        view.OnConfirmClicked();
        Assert.DoesNotContain(toggles, toggle => toggle.isOn);
        Assert.False(error.activeSelf || sceneImage.activeSelf);
        Assert.True(menu.activeSelf);
        Assert.Equal(Text("Encoding_info1"), info.text);
        Assert.Equal(new[] { "ObjectPDShow" }, animator.triggers);

        toggles[4].isOn = true;
        view.OnConfirmClicked();
        Assert.Equal(Text("Encoding_info4"), info.text);
        // Each later rating reveals the next stimulus image, and the test expects the matching
        // text button to compare equal to null.
        Assert.True(images[0].activeSelf && texts[0] == null && !images[1].activeSelf);
        toggles[0].isOn = true;
        view.OnConfirmClicked();
        Assert.True(images[1].activeSelf && texts[1] == null && !images[2].activeSelf);
        Assert.Equal(new[] { "Target stimulus filename: room3.png", "3 clicked", "5 clicked", "1 clicked" }, Log());
    }

    /// <summary>
    /// The camera sits at z = -10 and the mouse passes z = 10, and the test expects the dragged
    /// object to land at z = 0. The stimuli are kinematic, so Step never moves them by velocity and
    /// only the drag script places them.
    /// </summary>
    [Fact]
    public void RetrievalDragsAreLoggedAndTheNextButtonWaitsForEveryObject()
    {
        Open("Room2Retrival");
        Player.Add<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
        var next = Hidden("Next");
        Player.Add<StimuliButtonHandlerRetrieval>("StimuliButtons", "stimuliCount", 2, "nextButton", next);
        GameObject[] stimuli = { new("Cup"), new("Lamp") };
        foreach (GameObject stimulus in stimuli)
        {
            Player.Add<Rigidbody>(stimulus, "isKinematic", true);
            Player.Add<ObjectMovement>(stimulus, "objectMoved", stimulus.transform);
        }
        Player.Step();

        void Drag(GameObject stimulus, Vector3 mouse)
        {
            // Thirty OnMouseDrag messages, each followed by a frame, then one OnMouseUp, as a held
            // drag and release would send.
            for (int frame = 0; frame < 30; frame++)
            {
                Player.Mouse(stimulus, "OnMouseDrag", mouse);
                Player.Step();
            }
            Player.Mouse(stimulus, "OnMouseUp", mouse);
        }
        Drag(stimuli[0], new Vector3(2, 1, 10));
        Assert.Equal("(2.00, 1.00, 0.00)", stimuli[0].transform.position.ToString());
        string[] log = Log();
        Assert.Equal(new[] { "Stimulus Name: Cup", "Final Position: (2.00, 1.00, 0.00)" }, log[0..2]);
        string[] path = log[2]["Path: [".Length..^1].Split(';');
        Assert.Equal("0,0,0", path[0]);
        Assert.Equal("2,1,0", path[^1]);
        Assert.True(path.Length < 30 && path.Zip(path.Skip(1)).All(pair => pair.First != pair.Second));
        Assert.Equal(path.Length, log[3].Split(';').Length);

        // StimuliButtonHandlerRetrieval has stimuliCount 2, yet the test expects a second drag of
        // the same Cup not to show the next button, and the Lamp drag to show it.
        Drag(stimuli[0], new Vector3(-1, 0, 10));
        Assert.False(next.activeSelf);
        Drag(stimuli[1], new Vector3(0, 3, 10));
        Assert.True(next.activeSelf);
    }

    private static (ObjectPerceptualDiscrimination task, GameObject[] buttons, TextMeshProUGUI dialogue, GameObject next, GameObject[] differences, GameObject feedback)
        ObjectPerceptual(string scene)
    {
        Open(scene);
        // Three sets of three sprites, named stim{set}_{target, lure1, lure2}.png, so the logs and
        // the shown sprite reveal which set is in play.
        Sprite[][] sets = Enumerable.Range(1, 3).Select(set => new[] { "target", "lure1", "lure2" }.Select(s => new Sprite { name = $"stim{set}_{s}.png" }).ToArray()).ToArray();
        // Select's index gives x positions 0, 1 and 2 in Target, Lure1, Lure2 order. The blank.png
        // sprite lets the test check that the task replaces it.
        GameObject[] buttons = new[] { "Target", "Lure1", "Lure2" }.Select((name, x) => Player.Image(name, "blank.png", x)).ToArray();
        GameObject[] differences = Enumerable.Range(1, 3).Select(i => Hidden("Difference" + i)).ToArray();
        var (dialogue, next, feedback) = (Dialogue(), Hidden("Next"), Hidden("FeedbackForm"));
        var task = Player.Add<ObjectPerceptualDiscrimination>("Task", "stimuli1PDO", sets[0], "stimuli2PDO", sets[1], "stimuli3PDO", sets[2],
            "stimuliButtonAnimator", Player.Add<Animator>("StimuliButtons"), "targetButton", buttons[0], "lure1Button", buttons[1], "lure2Button", buttons[2],
            "feedbackFormPanel", feedback, "dialogueBox", dialogue, "dialogueText", dialogue, "nextButton", next,
            "diff_target1", differences[0], "diff_target2", differences[1], "diff_target3", differences[2]);
        Player.Step();
        return (task, buttons, dialogue, next, differences, feedback);
    }

    /// <summary>
    /// The places array gives each button's x for each stimulus: {2, 0, 1} means the target sits at
    /// x 2, lure1 at 0 and lure2 at 1. After a correct click, next hides the difference. The scene
    /// stays at 7 for a frame and only changes after the 0.6 s wait that follows the third
    /// stimulus, reaching 8, Room3Encoding.
    /// </summary>
    [Fact]
    public void Room2ObjectPerceptualPlacesEachTargetAsTheFileSaysAndGivesFeedback()
    {
        var (task, buttons, dialogue, next, differences, _) = ObjectPerceptual("Room2ObjectPerceptualDiscrimination");
        float[][] places = { new float[] { 2, 0, 1 }, new float[] { 0, 1, 2 }, new float[] { 1, 0, 2 } };
        for (int stimulus = 1; stimulus <= 3; stimulus++)
        {
            Assert.Equal(places[stimulus - 1], buttons.Select(X));
            Assert.Equal($"stim{stimulus}_lure2.png", buttons[2].GetComponent<Image>().sprite.name);
            task.OnLure1Clicked();
            Assert.Equal(Text($"Lure1_stim{stimulus}"), dialogue.text);
            task.OnLure2Clicked();
            Assert.Equal(Text($"Lure2_stim{stimulus}"), dialogue.text);
            task.OnTargetClicked();
            Assert.Equal(Text("Target_clicked"), dialogue.text);
            Assert.True(next.activeSelf && differences[stimulus - 1].activeSelf);
            task.OnNextClicked();
            Assert.False(next.activeSelf || differences[stimulus - 1].activeSelf);
            Assert.Equal(stimulus < 3 ? Text("Next_clicked") : Text("Target_clicked"), dialogue.text);
            Player.Step();
            Assert.Equal(7, ActiveScene());
            Wait(0.6f);
        }
        Assert.Equal(8, ActiveScene());
        string[] log = Log();
        Assert.Equal(new[] { "Target stimulus filename: stim2_target.png", "Lure1 stimulus filename: stim2_lure1.png" }, log.Where(line => line.Contains("stim2_")).Take(2));
        // Each of the two lure clicks on stimulus 3 logs the same line, so exactly two are
        // expected.
        Assert.Equal(2, log.Count(line => line == "Incorrect: Lure clicked for stimuli 3"));
        Assert.Contains("Correct: Target clicked for stimuli 3", log);
        Assert.Contains(log, line => line.StartsWith("Total time spent on Room2ObjectPerceptualDiscrimination:"));
    }

    /// <summary>
    /// In Room10, the last room, three answers lead to the feedback form with the dialogue hidden.
    /// The build index stays 55, so no later scene is loaded.
    /// </summary>
    [Fact]
    public void Room10ObjectPerceptualEndsOnTheFeedbackForm()
    {
        var (task, _, dialogue, _, _, feedback) = ObjectPerceptual("Room10ObjectPerceptualDiscrimination");
        task.ObjectPDIncorrect();
        Wait(0.6f);
        task.ObjectPDCorrect();
        Wait(0.6f);
        task.ObjectPDCorrect();
        Wait(0.6f);
        Assert.True(feedback.activeSelf);
        Assert.False(dialogue.gameObject.activeSelf);
        Assert.Equal(55, ActiveScene());
        Assert.Equal(new[] { "Incorrect: Lure clicked for stimuli 1", "Correct: Target clicked for stimuli 2", "Correct: Target clicked for stimuli 3" },
            Log().Where(line => line.Contains("clicked for stimuli")));
    }

    [Fact]
    public void ObjectMnemonicShowsEachObjectAsTheFileSaysAndGivesFeedbackUntilTheNextScene()
    {
        Open("Room2ObjectMnemonicDiscrimination");
        var (dialogue, next) = (Dialogue(), Hidden("Next"));
        var fields = new List<object> { "dialogueBox", dialogue, "dialogueText", dialogue, "nextButton", next };
        var (objects, targets, lures, animators) = (new GameObject[3], new GameObject[3], new GameObject[3], new Animator[3]);
        for (int i = 0; i < 3; i++)
        {
            (objects[i], targets[i], lures[i], animators[i]) = (Hidden($"Object{i + 1}"), Player.Image($"Target{i + 1}", $"object{i + 1}_target.png"), new GameObject($"Lure{i + 1}"), Animation($"Highlight{i + 1}"));
            // The lure's image is a child of the lure object, and the test expects its sprite
            // name, object1_lure.png, in the log.
            Player.Image($"LureImage{i + 1}", $"object{i + 1}_lure.png").transform.parent = lures[i].transform;
            fields.AddRange(new object[] { $"object{i + 1}", objects[i], $"object{i + 1}target", targets[i], $"object{i + 1}lure", lures[i], $"uiAnimationController{i + 1}", animators[i] });
        }
        var task = Player.Add<ObjectMnemonicDiscrimination>("Task", fields.ToArray());
        Player.Step();
        // The first object shows its lure, as the spawn data for Room2 decides.
        Assert.True(objects[0].activeSelf && lures[0].activeSelf && !targets[0].activeSelf);

        // Two wrong-part clicks still leave next hidden. A correct click shows next and fires one
        // trigger on the first highlight.
        task.clickedWrongpart();
        task.clickedWrongpart();
        Assert.Equal(Text("Wrongpart"), dialogue.text);
        Assert.False(next.activeSelf);
        task.clickedCorrect();
        Assert.Equal(Text("Correct"), dialogue.text);
        Assert.True(next.activeSelf && animators[0].triggers.Count == 1);

        task.OnnextClicked();
        Assert.False(objects[0].activeSelf || next.activeSelf || dialogue.gameObject.activeSelf);
        Assert.True(objects[1].activeSelf && lures[1].activeSelf);
        task.clickedWrongpart();
        Assert.False(next.activeSelf);
        // On the second object a no-changes click counts as the second wrong answer, and the third
        // wrong click gives the thrice text, shows next and highlights.
        task.clickedNochanges();
        Assert.Equal(Text("NoChanges"), dialogue.text);
        task.clickedWrongpart();
        Assert.Equal(Text("Wrongpart_thrice"), dialogue.text);
        Assert.True(next.activeSelf);
        Assert.Equal(new[] { "Highlight" }, animators[1].triggers);

        task.OnnextClicked();
        Assert.True(objects[2].activeSelf && targets[2].activeSelf && !lures[2].activeSelf);
        task.clickedWrongpart();
        Assert.Equal(Text("Wrongpart3"), dialogue.text);
        task.clickedNochanges();
        Assert.Equal(Text("NoChanges3"), dialogue.text);
        Assert.True(next.activeSelf);
        task.OnnextClicked();
        Player.Step();
        // After the third object, one frame loads index 6, Room2ScenePerceptualDiscrimination.
        Assert.Equal(6, ActiveScene());

        string[] log = Log();
        Assert.Equal(new[] { "Target stimulus filename: object1_target.png", "Lure1 stimulus filename: object1_lure.png" }, log[1..3]);
        Assert.Equal(new[] { "Lure stimulus shown", "Lure stimulus shown", "Target stimulus shown" }, log.Where(line => line.EndsWith("stimulus shown")));
        Assert.Equal(new[] { "Incorrect: Clicked for Object1", "Incorrect: Clicked for Object1", "Correct: Clicked for Object1", "Incorrect: Clicked for Object2",
            "Incorrect: Clicked for Object2", "Incorrect: Clicked for Object2", "Incorrect: Clicked for Object3", "Correct: Clicked for Object3" }, log.Where(line => line.Contains("Clicked for")).Select(line => line.Split(" at ")[0]));
        Assert.Contains(log, line => line.StartsWith("Total time spent on Room2ObjectMnemonicDiscrimination:"));
    }

    private static (ScenePerceptualDiscrimination task, GameObject[] scenes, TextMeshProUGUI dialogue, GameObject next, GameObject changed, Animator animator)
        ScenePerceptual(string scene)
    {
        Open(scene);
        // Sprites are named after the buttons, and x 0, 1 and 2 follow Target, Lure1, Lure2 order.
        GameObject[] scenes = new[] { "Target", "Lure1", "Lure2" }.Select((name, x) => Player.Image(name, $"{name}.png", x)).ToArray();
        var (dialogue, next, changed, animator) = (Dialogue(), Hidden("Next"), Hidden("ChangedPart"), Animation("ChangedHighlight"));
        var task = Player.Add<ScenePerceptualDiscrimination>("Task", "target", scenes[0], "lure1", scenes[1], "lure2", scenes[2], "dialogueBox", dialogue,
            "dialogueText", dialogue, "uiAnimationController", animator, "nextButton", next, "changedPart", changed, "startPanel", new GameObject("StartPanel"));
        Player.Step();
        return (task, scenes, dialogue, next, changed, animator);
    }

    /// <summary>
    /// Room2 keeps the order 0, 1, 2. EndInfoTimer before any StartInfoTimer must log nothing,
    /// since only the one timed span of 1.5 seconds appears. The substring "nformation" matches
    /// both spellings of information.
    /// </summary>
    [Fact]
    public void Room2ScenePerceptualKeepsThePlacesAndGivesFeedback()
    {
        var (task, scenes, dialogue, next, changed, animator) = ScenePerceptual("Room2ScenePerceptualDiscrimination");
        Assert.Equal(new float[] { 0, 1, 2 }, scenes.Select(X));
        task.EndInfoTimer();
        task.StartInfoTimer();
        Player.Step(1.5f);
        task.EndInfoTimer();
        task.OnLure1Clicked();
        Assert.Equal(Text("OnLure1Clicked"), dialogue.text);
        task.OnLure2Clicked();
        Assert.Equal(Text("OnLure2Clicked"), dialogue.text);
        task.OnTargetClicked();
        Assert.Equal(Text("OnTargetClicked"), dialogue.text);
        Assert.True(changed.activeSelf && next.activeSelf);
        Player.Step();
        Assert.Equal(new[] { "Highlight" }, animator.triggers);
        Assert.Equal(new[] { "Instruction Panel opened in Room2ScenePerceptualDiscrimination", "Total time spent on information panel in Room2ScenePerceptualDiscrimination:1.50 seconds" },
            Log().Where(line => line.Contains("nformation") || line.Contains("Instruction")));
    }

    /// <summary>
    /// Opens Room3 up to 20 times. Each order must be a permutation of 0, 1 and 2, and the test
    /// passes once one order differs from 0, 1, 2.
    /// </summary>
    [Fact]
    public void ScenePerceptualShufflesThePlacesOutsideRoom2()
    {
        bool moved = false;
        for (int opened = 0; opened < 20 && !moved; opened++)
        {
            float[] places = ScenePerceptual("Room3ScenePerceptualDiscrimination").scenes.Select(X).ToArray();
            Assert.Equal(new float[] { 0, 1, 2 }, places.OrderBy(x => x));
            moved = !places.SequenceEqual(new float[] { 0, 1, 2 });
        }
        Assert.True(moved);
    }

    /// <summary>
    /// The outline is off after Start, on after a click, and off again after DisableOutline.
    /// </summary>
    [Fact]
    public void TheOutlineShowsOnClickAlone()
    {
        Open("Room2Encoding");
        var outline = Player.Add<Outline>("Lamp");
        var display = Player.Add<OutlineDisplay>(outline.gameObject);
        Player.Step();
        Assert.False(outline.enabled);
        display.OnClick();
        Assert.True(outline.enabled);
        display.DisableOutline();
        Assert.False(outline.enabled);
    }

    /// <summary>
    /// Room3Encoding has no first_msg entry, so GetText returns the key and writes the warning to
    /// standard error.
    /// </summary>
    [Fact]
    public void AMissingTextGivesItsKeyWithAWarning()
    {
        Open("Room2Encoding");
        StringWriter console = Console();
        Assert.Equal("first_msg", LocalizationManager.Instance.GetText("Room3Encoding", "first_msg"));
        Assert.Contains("Warning: No text for first_msg in Room3Encoding", console.ToString());
    }
}
