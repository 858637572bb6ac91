// Stand-in for Unity's built-in components and assets (not Unity): it renders and plays nothing, it only keeps their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // a trigger box of the given size around the object's position
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Overlap ignores rotation and scale: boxes are compared axis by axis around world
        /// positions, and Unity's physics engine plays no part here.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x
                && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera counts here, the first found in object order, whereas Unity's Camera.main
        /// returns an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault();
        public static Camera current => null; // only set while a camera renders, which never happens here
    }

    public class Material
    {
        public Color color = Color.white;
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class TextMesh : Component
    {
        public string text;
        public TextAnchor anchor;
        public FontStyle fontStyle;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        // a PCM .wav file: its length is the data chunk's bytes over the fmt chunk's bytes a second
        internal static AudioClip FromWav(string file)
        {
            var bytes = File.ReadAllBytes(file);
            int byteRate = 1, dataSize = 0;
            for (int i = 12; i + 8 <= bytes.Length; i += 8 + BitConverter.ToInt32(bytes, i + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, i, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(bytes, i + 16);
                if (id == "data") dataSize = BitConverter.ToInt32(bytes, i + 4);
            }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = (float)dataSize / byteRate };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop, even after a non-looping clip would
        /// have ended in Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    // plays nothing: the current clip is a blank one, zero seconds long
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip() } };
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic { }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
    }
}
