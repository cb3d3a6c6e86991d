// The example start: it plays the engine's part, one typed line at a time (see README.md).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each method is a helper: the first screen comes from Start (one scene load and one Frame), and
/// every later one from Do (one command per line).
/// </summary>
public static class Example
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static bool tilt;

    static void Main(string[] args)
    {
        Start(args.Contains("tilt"));
        Console.WriteLine(Screen());
        // The loop stops at end of input, and its third part prints the screen after every line,
        // including a line whose command threw.
        for (string line; (line = Console.ReadLine()) != null; Console.WriteLine(Screen()))
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
    }

    public static void Start(bool tiltMode)
    {
        tilt = tiltMode;
        // LoadScene calls Build, then runs Awake and OnEnable. The one Frame after it runs every
        // Start and a first Update, so the first screen already shows z=0.52 (60 / 3.6 / 32).
        SceneManager.sceneBuilder = Build;
        SceneManager.LoadScene("Game");
        Engine.Frame();
    }

    static void Build(string scene)
    {
        if (scene == "Loading") new GameObject("SceneLoader").AddComponent<SceneLoader>();
        if (scene != "Game") return;
        foreach (var type in new[] { typeof(GameManager), typeof(ScoreManager), typeof(CoinManager), typeof(PlayerController),
            typeof(SoundManager), typeof(AdManager), typeof(ShareManager), typeof(GameplayUIManager) })
        {
            // Each serialized field gets an object named after it; under a [Header] the first one holds the group.
            var component = new GameObject(type.Name).AddComponent(type);
            var group = component.transform;
            foreach (var field in type.GetFields(Fields))
            {
                // This comes before the SerializeField check because SoundManager's clips are
                // public, unmarked fields; naming each clip after its field makes a played sound
                // print as, for example, button.
                if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
                if (!field.IsDefined(typeof(SerializeField)) || !field.FieldType.IsSubclassOf(typeof(UnityEngine.Object))) continue;
                var obj = new GameObject(field.Name);
                // Adding a RectTransform replaces the object's transform, so the parent is set
                // only after this line.
                field.SetValue(component, field.FieldType == typeof(GameObject) ? obj : obj.AddComponent(field.FieldType));
                bool header = field.IsDefined(typeof(HeaderAttribute));
                // A [Header] field sits directly under the component and becomes the parent of the
                // fields after it, up to the next header.
                obj.transform.parent = header ? component.transform : group;
                if (header) group = obj.transform;
                if (field.Name == "reviveUIRect") ((RectTransform)obj.transform).anchoredPosition = new Vector2(0, 660);
            }
            // This is set before LoadScene runs Awake, which copies controlMode into the static
            // ControlMode.
            if (component is GameManager) type.GetField("controlMode", Fields).SetValue(component, tilt ? ControlMode.TILT : ControlMode.BUTTONS);
        }
    }

    public static void Do(string line)
    {
        // The appended "0" makes words[1] always exist: "RestartBtn" passes 0, and an empty line
        // gives just "0", which does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("0").ToArray();
        if (words[0] == "wait") Engine.Run(float.Parse(words[1]));
        else if (words[0] == "tilt") Input.acceleration = new Vector3(float.Parse(words[1]), 0, 0);
        else if (words[0] == "hit") PlayerController.Instance.SendMessage("OnTriggerEnter", new GameObject(words[1]) { tag = words[1] }.AddComponent<Collider>());
        else if (words[0] != "0")
        {
            var method = typeof(GameplayUIManager).GetMethod(words[0]);
            // Convert.ChangeType turns each following word into the matching parameter's type.
            // Surplus words are ignored, and an unknown name leaves method null, so the call
            // throws.
            method.Invoke(GameplayUIManager.Instance, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
        }
    }

    public static string Screen()
    {
        var scene = SceneManager.GetActiveScene().name;
        if (scene != "Game") return scene;
        var player = PlayerController.Instance;
        return $"Game {GameManager.Instance.GameState} x={player.transform.position.x:0.##} z={player.transform.position.z:0.##} speed={player.CurrentMovingForwardSpeed:0.#}"
            + Show(GameplayUIManager.Instance.transform, "\n");
    }

    /// <summary>
    /// Only active descendants are listed, in creation order, one per line, with two more spaces
    /// per level; a hidden panel and its children vanish from the text.
    /// </summary>
    static string Show(Transform parent, string indent) => string.Concat(parent.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t =>
        indent + t.gameObject.name + (t.gameObject.GetComponent<Text>() is Text text ? $" \"{text.text}\"" : "")
        + (t is RectTransform rect ? $" {rect.anchoredPosition} x{rect.localScale.x:0.##}" : "") + Show(t, indent + "  ")));
}
