// Stand-in for Unity's assets and asset bundles: a bundle is a folder of files named as the assets,
// a .txt file gives a TextAsset, and any other file a blank placeholder of the asset's type
// (by extension: .wav/.ogg/.mp3 AudioClip, .png/.jpg Texture2D, .prefab GameObject, .asset Spine
// SkeletonDataAsset). Resources.Load reads <dataPath>/Resources/<path>.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }
    public class Material : Object
    {
        /// <summary>Shader colours set by name.</summary>
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string> m_Files = new Dictionary<string, string>();

        /// <summary>Null unless the path is a folder, as Unity gives null for a missing bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path)) return null;
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            foreach (string file in Directory.GetFiles(path))
                bundle.m_Files[Path.GetFileNameWithoutExtension(file)] = file;
            return bundle;
        }

        public bool Contains(string name) { return name != null && m_Files.ContainsKey(name); }

        public Object LoadAsset(string name)
        {
            if (!Contains(name)) return null;
            string file = m_Files[name];
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": asset = new TextAsset(File.ReadAllText(file)); break;
                case ".wav": case ".ogg": case ".mp3": asset = new AudioClip(); break;
                case ".png": case ".jpg": asset = new Texture2D(); break;
                case ".prefab": asset = GameObject.Prefab(name); break;
                case ".asset": asset = new Spine.Unity.SkeletonDataAsset(); break;
                default: return null;
            }
            asset.name = name;
            return asset;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static void UnloadUnusedAssets() { }
    }
}
namespace UnityEngine { public class ScriptableObject : Object { } }
