using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using OBRERIX.CW;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots Game once, as the Player does, against a temporary copy of Data/, and builds the
/// smallest named hierarchy a screen's AssignControl binds.
/// </summary>
public static class TestGame
{
    public static string DataPath { get; private set; }
    public static readonly List<string> Log = new List<string>();

    public static void Boot()
    {
        if (DataPath != null) return;
        string repoData = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "Data"));
        DataPath = Path.Combine(Path.GetTempPath(), "cw-tests-" + Guid.NewGuid().ToString("N"));
        CopyFolder(Path.Combine(repoData, "Package"), Path.Combine(DataPath, "Package"));
        CopyFolder(Path.Combine(repoData, "Resources"), Path.Combine(DataPath, "Resources"));
        Directory.CreateDirectory(Path.Combine(DataPath, "Config", "SaveData"));
        // Rows only the tests need: tests/Rows/<Table>.txt is added to the end of that table in the copy.
        foreach (string rows in Directory.GetFiles(Path.Combine(SourceFolder(), "Rows")))
            File.AppendAllText(Path.Combine(DataPath, "Package", "textfiles", Path.GetFileName(rows)), File.ReadAllText(rows));
        // and the blank art only those rows name: tests/Rows/<bundle>/ goes into that bundle's folder.
        foreach (string bundle in Directory.GetDirectories(Path.Combine(SourceFolder(), "Rows")))
            CopyFolder(bundle, Path.Combine(DataPath, "Package", Path.GetFileName(bundle)));
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Application.logMessageReceived += (message, stack, type) => Log.Add(type + ": " + message);
        Program.BootGame();
    }

    /// <summary>A new start on the same data folder: the screens go and the Player's boot runs again
    /// (Game, already booted in this process, keeps its tables).</summary>
    public static void Restart()
    {
        ClearScreens();
        Program.BootGame();
    }

    private static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string file = null)
    {
        return Path.GetDirectoryName(file);
    }

    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    /// <summary>
    /// Builds a screen: a root with the layer and a UIPanel, and nodes by spec
    /// "Parent/!Child#2:UILabel,BtnIndex*4%2": a path (parents found or made, the last node always
    /// made; '!' starts a node hidden; "{i}" is the copy's number), the components by type name
    /// (each node also has the Control every scene node has), and "*n" copies whose index
    /// components are numbered as the scene does: m_iIndex = i % m, m_iRowIndex = i / m ("#k" sets
    /// k instead). extra adds nested parts before the layer wakes. Activating the root runs
    /// UILayer.Awake, which registers the layer and binds the controls; the last screen of that
    /// type is destroyed first.
    /// </summary>
    public static T Layer<T>(params string[] nodes) where T : UILayer { return Layer<T>(null, nodes); }

    public static T Layer<T>(Action<Transform> extra, params string[] nodes) where T : UILayer
    {
        Boot();
        T old = Game.UI.Get<T>();
        if (old) UnityEngine.Object.Destroy(old.gameObject);
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        foreach (string spec in nodes)
        {
            Match m = Regex.Match(spec, @"\*(\d+)(?:%(\d+))?");
            int count = m.Success ? int.Parse(m.Groups[1].Value) : 1;
            int mod = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : count;
            for (int i = 0; i < count; i++)
                Make(root.transform, spec.Remove(m.Index, m.Length).Replace("{i}", i.ToString()), i % mod, i / mod);
        }
        if (extra != null) extra(root.transform);
        T layer = root.AddComponent<T>();
        root.SetActive(true);
        Screens.Add(root);
        return layer;
    }

    private static readonly List<GameObject> Screens = new List<GameObject>();

    /// <summary>Destroys every screen Layer built and lets go of them in Game.UI, so none of them runs in a later test.</summary>
    public static void ClearScreens()
    {
        foreach (GameObject root in Screens) UnityEngine.Object.Destroy(root);
        Screens.Clear();
        foreach (Type type in Game.UI.Keys.ToList())
            if (!Game.UI[type]) Game.UI.Remove(type);
    }

    /// <summary>Makes one node of a spec (as Layer reads it) under parent, with index and row in its index components.</summary>
    public static GameObject Make(Transform parent, string spec, int index, int row)
    {
        string[] parts = spec.Split(':');
        string[] path = parts[0].Split('/');
        for (int p = 0; p < path.Length; p++)
        {
            string[] name = path[p].TrimStart('!').Split('#');
            Transform child = p < path.Length - 1 ? parent.Find(name[0]) : null;
            if (child == null)
            {
                child = new GameObject(name[0]).transform;
                child.SetParent(parent);
                child.gameObject.AddComponent<Control>();
            }
            child.gameObject.SetActive(!path[p].StartsWith("!"));
            if (name.Length > 1) index = int.Parse(name[1]);
            parent = child;
        }
        if (parts.Length > 1)
            foreach (string type in parts[1].Split(','))
            {
                Component c = parent.gameObject.AddComponent(FindType(type));
                c.GetType().GetField("m_iIndex")?.SetValue(c, index);
                c.GetType().GetField("m_iRowIndex")?.SetValue(c, row);
            }
        return parent.gameObject;
    }

    private static Type FindType(string name)
    {
        foreach (System.Reflection.Assembly a in new[] { typeof(Game).Assembly, typeof(UILabel).Assembly })
            foreach (Type t in a.GetTypes())
                if (t.Name == name) return t;
        throw new ArgumentException("no component type " + name);
    }

    /// <summary>The i-th node of that name under the screen, depth first.</summary>
    public static GameObject N(Component layer, string name, int i = 0)
    {
        GameObject found = Under(layer.transform).Where(t => t.name == name).Skip(i).FirstOrDefault()?.gameObject;
        if (found == null) throw new ArgumentException("no node " + name + " " + i);
        return found;
    }

    private static IEnumerable<Transform> Under(Transform t)
    {
        foreach (Transform c in t)
        {
            yield return c;
            foreach (Transform d in Under(c)) yield return d;
        }
    }

    public static string Text(Component layer, string name, int i = 0) { return N(layer, name, i).GetComponent<UILabel>().text; }
    public static bool On(Component layer, string name, int i = 0) { return N(layer, name, i).activeSelf; }
    public static void Click(Component layer, string name, int i = 0) { N(layer, name, i).SendMessage("OnClick"); }
    /// <summary>A button pressed and released, as NGUI sends it.</summary>
    public static void Press(Component layer, string name, int i = 0)
    {
        N(layer, name, i).SendMessage("OnPress", true);
        N(layer, name, i).SendMessage("OnPress", false);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }
}
