// Plain stand-in for the Unity engine: AssetBundle, read from the stand-in's own bundle file form:
//
//   A bundle file is a zip archive whose entries are asset files in the Resources forms:
//   `<name>.prefab` a view (see Resources.cs), any other extension a TextAsset. An asset's name is its
//   entry's file name without extension (the entry path without extension also matches; case-insensitive).
//   e.g. Model/tree.assetbundle = zip { "tree.prefab", "tree.txt" }.
//
// LoadFromFile(path): null when the file is missing or is not a zip (the latter logs an error). The
// archive is unpacked into a temporary folder that Unload(...) removes. LoadAsset(name[, type]) /
// LoadAsset<T>(name): the view (GameObject asset, not in the scene; a Component type gives that component
// of its root), a TextAsset, or for Sprite / Texture types a blank placeholder carrying the name; null when
// the bundle has no such asset or was unloaded. Loading the same asset twice gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        string mDir;
        readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            string dir = Path.Combine(Path.GetTempPath(), "assetbundle-" + Guid.NewGuid().ToString("N"));
            try { ZipFile.ExtractToDirectory(path, dir); }
            catch (Exception e) when (e is InvalidDataException || e is IOException)
            {
                Debug.LogError("AssetBundle.LoadFromFile: '" + path + "' is not a bundle file (" + e.Message + ")");
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                return null;
            }
            return new AssetBundle { mDir = dir, name = Path.GetFileName(path) };
        }
        public Object LoadAsset(string name, Type type)
        {
            if (mDir == null || string.IsNullOrEmpty(name)) return null;
            type = type ?? typeof(Object);
            string want = name.Replace('\\', '/').Trim('/');
            want = Path.ChangeExtension(want, null);
            var files = Directory.GetFiles(mDir, "*", SearchOption.AllDirectories)
                .Where(f =>
                {
                    string rel = Path.GetRelativePath(mDir, f).Replace('\\', '/');
                    string noExt = Path.ChangeExtension(rel, null);
                    return string.Equals(noExt, want, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(Path.GetFileNameWithoutExtension(f), want, StringComparison.OrdinalIgnoreCase);
                })
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (files.Count == 0) return null;
            bool wantsView = type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type);
            string file = (wantsView ? files.FirstOrDefault(f => f.EndsWith(".prefab")) : null)
                ?? files.FirstOrDefault(f => !f.EndsWith(".prefab")) ?? files[0];
            string assetName = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (type == typeof(Sprite)) asset = Sprite.Placeholder(assetName);
            else if (type == typeof(Texture) || type == typeof(Texture2D)) asset = Texture2D.Placeholder(assetName);
            else if (!mLoaded.TryGetValue(file, out asset) || IsNull(asset))
            {
                asset = file.EndsWith(".prefab") ? ViewLoader.Load(file) : new TextAsset(File.ReadAllBytes(file), assetName);
                mLoaded[file] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        // Removes the unpacked files; unloadAllLoadedObjects also forgets the loaded assets.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (mDir != null && Directory.Exists(mDir)) Directory.Delete(mDir, true);
            mDir = null;
            if (unloadAllLoadedObjects) mLoaded.Clear();
        }
    }
}
