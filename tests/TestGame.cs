using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Application.logMessageReceived += (message, stack, type) => Log.Add(type + ": " + message);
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
    /// Builds a screen: a root with the layer and a UIPanel, and one child per path
    /// ("Parent/Child:UILabel,BtnIndex" nests and adds components by type name). Activating the
    /// root runs UILayer.Awake, which registers the layer and binds the controls.
    /// </summary>
    public static T Layer<T>(params string[] nodes) where T : UILayer
    {
        Boot();
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        foreach (string spec in nodes)
        {
            string[] parts = spec.Split(':');
            Transform parent = root.transform;
            foreach (string name in parts[0].Split('/'))
            {
                Transform child = parent.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(parent);
                }
                parent = child;
            }
            if (parts.Length > 1)
                foreach (string type in parts[1].Split(','))
                    parent.gameObject.AddComponent(FindType(type));
        }
        T layer = root.AddComponent<T>();
        root.SetActive(true);
        return layer;
    }

    private static Type FindType(string name)
    {
        foreach (System.Reflection.Assembly a in new[] { typeof(Game).Assembly, typeof(UILabel).Assembly })
            foreach (Type t in a.GetTypes())
                if (t.Name == name) return t;
        throw new ArgumentException("no component type " + name);
    }

    /// <summary>The first node of that name under the root, depth first.</summary>
    public static GameObject Node(Component layer, string name)
    {
        Stack<Transform> open = new Stack<Transform>();
        open.Push(layer.transform);
        while (open.Count > 0)
        {
            Transform t = open.Pop();
            if (t.name == name) return t.gameObject;
            foreach (Transform c in t.Cast<Transform>().Reverse()) open.Push(c);
        }
        throw new ArgumentException("no node " + name);
    }

    public static void Click(Component layer, string name) { Node(layer, name).SendMessage("OnClick"); }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }
}
