// What every scene builder uses: objects under a parent, templates, blank sprites, silent clips, the
// camera, and the list of panels that `show` reports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hopetown.Host
{
    public static class Scenes
    {
        /// <summary>The panels of the loaded scene that `show` names when they are open.</summary>
        public static readonly List<GameObject> Panels = new List<GameObject>();

        /// <summary>A new object under parent (or at the root), with these components.</summary>
        public static GameObject Node(Transform parent, string name, params Type[] components)
        {
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            GameObject go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.layer = parent.gameObject.layer;
            }
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                {
                    go.AddComponent(t);
                }
            }
            return go;
        }

        /// <summary>A new object under parent at that local position.</summary>
        public static GameObject Node(Transform parent, string name, Vector3 localPosition, params Type[] components)
        {
            GameObject go = Node(parent, name, components);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A template (prefab): never wakes; Instantiate makes live copies.</summary>
        public static GameObject Template(string name, params Type[] components)
        {
            GameObject go = Engine.CreateTemplate(name);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static Sprite Blank(string name) { return Sprite.Create(name); }

        public static Sprite[] Blanks(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Sprite.Create(name + i);
            }
            return sprites;
        }

        public static AudioClip[] Silent(string name, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                clips[i] = AudioClip.Create(name + i, 1f);
            }
            return clips;
        }

        /// <summary>The portrait main camera: orthographic size 10, 9:16, at z -10.</summary>
        public static Camera MainCamera(string name = "Main Camera")
        {
            GameObject go = Node(null, name, new Vector3(0, 0, -10), typeof(Camera), typeof(AudioListener));
            go.tag = "MainCamera";
            Camera cam = go.GetComponent<Camera>();
            cam.orthographicSize = 10f;
            cam.aspect = 9f / 16f;
            return cam;
        }

        public static void Panel(GameObject panel) { Panels.Add(panel); }

        public static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                path = p.name + "/" + path;
            }
            return path;
        }
    }
}
