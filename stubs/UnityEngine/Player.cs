// Stand-in for the part of Unity's player that hosts the scripts: it builds a scene's objects and sets their serialized
// fields by name, steps frames and sends mouse messages. Not Unity; used by the example and the tests alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        private static readonly string[] tasks =
            { "Encoding", "Retrival", "SceneMnemonicDiscrimination", "ObjectMnemonicDiscrimination", "ScenePerceptualDiscrimination", "ObjectPerceptualDiscrimination" };

        // The build's scene list: consent, participant ID, then each room's tasks, Room2 to Room10.
        public static readonly string[] scenes = new[] { "Consent", "ParticipantID" }
            .Concat(Enumerable.Range(2, 9).SelectMany(room => tasks.Select(task => $"Room{room}{task}"))).ToArray();

        private static readonly List<Routine> routines = new();
        private static int frame;

        // Begins play anew: every object ends, the clock is at 0, and the participant's data go to a new folder.
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.all.ToList()) Object.Destroy(gameObject);
            routines.Clear();
            frame = 0;
            Time.time = 0;
            SceneManager.pending = null;
            Application.isPlaying = true;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        // Makes the scene active: the old scene's objects end, but those kept with DontDestroyOnLoad.
        public static void Load(int buildIndex)
        {
            foreach (GameObject gameObject in GameObject.all.Where(g => !g.kept && g.transform.parent == null).ToList()) Object.Destroy(gameObject);
            SceneManager.active = new Scene { name = scenes[buildIndex], buildIndex = buildIndex };
        }

        // Adds a component and sets its serialized fields from name, value pairs; as in Unity's inspector, an object given
        // for a field of another type stands for its GameObject or for its component of that type.
        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
        {
            var component = (T)gameObject.AddComponent(typeof(T));
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo field = Field(typeof(T), (string)fields[i]) ?? throw new ArgumentException($"{typeof(T).Name} has no field {fields[i]}");
                object value = fields[i + 1];
                GameObject holder = (value as Component)?.gameObject ?? value as GameObject;
                if (holder != null && !field.FieldType.IsInstanceOfType(value))
                {
                    value = field.FieldType == typeof(GameObject) ? holder : holder.components.First(field.FieldType.IsInstanceOfType);
                }
                field.SetValue(component, value);
            }
            return component;
        }

        public static T Add<T>(string name, params object[] fields) where T : Component => Add<T>(new GameObject(name), fields);

        private static FieldInfo Field(Type type, string name) =>
            type == null ? null : type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? Field(type.BaseType, name);

        // An image button, as the scenes' stimuli are: a sprite named like its file, at a position on the canvas.
        public static GameObject Image(string name, string sprite, float x = 0)
        {
            var gameObject = new GameObject(name);
            Add<RectTransform>(gameObject, "anchoredPosition", new Vector2(x, 0));
            Add<UI.Image>(gameObject, "sprite", new Sprite { name = sprite });
            return gameObject;
        }

        // One frame: a scene asked for loads; new behaviours wake (Awake, OnEnable) and start; Update runs; coroutines go on; bodies move.
        public static void Step(float deltaTime = 0.02f)
        {
            if (!Application.isPlaying) return;
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (SceneManager.pending is int buildIndex)
            {
                SceneManager.pending = null;
                Load(buildIndex);
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
                if (behaviour.enabled) Send(behaviour, "OnEnable");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled)) Send(behaviour, "Update");
            routines.RemoveAll(routine => routine.owner == null);
            foreach (Routine routine in routines.Where(r => r.frame <= frame && r.until <= Time.time).ToList())
            {
                if (!Resume(routine)) routines.Remove(routine);
            }
            foreach (Rigidbody body in GameObject.all.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
            {
                body.transform.position += body.velocity * deltaTime;
            }
        }

        // Sends a mouse message (OnMouseDrag, OnMouseUp) to the object's behaviours, the mouse at that screen position.
        public static void Mouse(GameObject target, string message, Vector3 position)
        {
            Input.mousePosition = position;
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message);
        }

        private static List<MonoBehaviour> Behaviours() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Send(Behaviour behaviour, string method)
        {
            if (behaviour == null) return;
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }

        // Runs to the first yield at once: null resumes the next frame, WaitForSeconds once Time.time has passed it.
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Resume(routine)) routines.Add(routine);
        }

        private static bool Resume(Routine routine)
        {
            if (!routine.body.MoveNext()) return false;
            routine.frame = frame + 1;
            routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }
}
