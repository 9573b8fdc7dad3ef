// The host: Unity's part in running the game here. It builds a scene, runs frames of game time and takes
// a player's commands: click, set, tap, key, wait, show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Engine.build has to be set before Load, because Load calls it to create the scene. The
    /// single Frame afterwards runs Start on every active script, so the first command meets a
    /// started scene.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.build = Scenes.Build;
        Engine.Load(scene);
        Engine.Frame();
    }

    /// <summary>An object of the scene by name, hidden ones too.</summary>
    public static GameObject Find(string name) =>
        Engine.All().FirstOrDefault(go => go.name == name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Splits on spaces, so no argument can hold one. The first word picks the command and each
    /// when guard checks the word count, so a known command with the wrong count falls through to
    /// cannot read. Success gives empty text and show gives the dump. Any exception from lookup,
    /// parsing or game code becomes a cannot do line.
    /// </summary>
    public static string Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.FirstOrDefault())
            {
                case null:
                    return "";
                case "click" when w.Length == 3 || w.Length == 4:
                    GameObject go = Find(w[1]);
                    object arg = w.Length == 4 ? Arg(w[3]) : null;
                    // SetActive is a GameObject method that SendMessage cannot reach, so it is
                    // called directly. Without a fourth word the null cast throws and the line
                    // reports cannot do.
                    if (w[2] == "SetActive")
                    {
                        go.SetActive((bool)arg);
                    }
                    else
                    {
                        go.SendMessage(w[2], arg);
                    }
                    // One frame after the click lets Start, Update, coroutines and a queued scene
                    // load react before the next command. The set command, by contrast, runs no
                    // frame.
                    Engine.Frame();
                    return "";
                case "set" when w.Length == 4:
                    Set(Find(w[1]), w[2], w[3]);
                    return "";
                case "tap":
                    Engine.Tap();
                    return "";
                case "key" when w.Length == 2:
                    Engine.Press(Enum.Parse<KeyCode>(w[1]));
                    return "";
                case "wait" when w.Length == 2:
                    // Engine.Run turns the seconds into frames of 0.05 s, so wait 2 runs 40
                    // frames.
                    Engine.Run(double.Parse(w[1], CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
            }
        }
        catch (Exception e)
        {
            return "cannot do \"" + line + "\": " + e.Message + "\n";
        }
        return "cannot read \"" + line + "\"\n";
    }

    /// <summary>
    /// true or false in any letter case becomes a bool and a whole number becomes an int; anything
    /// else stays a string.
    /// </summary>
    static object Arg(string word) =>
        bool.TryParse(word, out bool b) ? b : int.TryParse(word, out int i) ? i : word;

    // 像检视面板一样改公共字段或属性
    static void Set(GameObject go, string member, string value)
    {
        // Components are tried in order, Transform first. The first one with a public field or a
        // writable public property of that name takes the value, so set Waimai takeCount 5 stores
        // the int 5 on Player_Control.
        foreach (Component c in go.GetComponents<Component>())
        {
            FieldInfo field = c.GetType().GetField(member);
            PropertyInfo property = c.GetType().GetProperty(member);
            Type type = field?.FieldType ?? (property?.CanWrite == true ? property.PropertyType : null);
            if (type != null)
            {
                object v = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                if (field != null)
                {
                    field.SetValue(c, v);
                }
                else
                {
                    property.SetValue(c, v);
                }
                return;
            }
        }
        throw new ArgumentException("no field " + member + " on " + go.name);
    }

    static string Show()
    {
        var text = new StringBuilder("scene " + Engine.scene + "\n");
        foreach (GameObject go in Engine.All().Where(g => g.activeInHierarchy))
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = c switch
                {
                    Text t => t.text,
                    InputField f => "[" + f.text + "]",
                    Toggle t => t.isOn ? "on" : "off",
                    Image i => "sprite " + i.sprite?.name + (i.fillAmount < 1 ? ", fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : ""),
                    AudioSource a => (a.isPlaying ? "playing" : "paused") + (a.mute ? ", muted" : ""),
                    SkinnedMeshRenderer m => "material " + m.material.name + (m.material.mainTexture != null ? ", texture " + m.material.mainTexture.name : ""),
                    _ => null
                };
                if (shown != null)
                {
                    text.Append(PathOf(go)).Append(": ").AppendLine(shown);
                }
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// Joins names from the root down, as in GameOverPanel/items/row1/Itme1.
    /// </summary>
    static string PathOf(GameObject go) =>
        go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
}
