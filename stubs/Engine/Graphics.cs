// Stand-in for Unity's textures, sprites, cameras and legacy Animation: real PNG bytes, nothing drawn, animation events by game time.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, RGB24 = 3 }

    public class Texture2D : Object
    {
        int comp;
        byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            // The format's enum value is used as the byte count per pixel and the mipmap argument
            // is ignored, so no mipmaps are ever made.
            comp = (int)format;
            pixels = new byte[width * height * comp];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null) { Debug.LogError("ReadPixels: no active RenderTexture"); return; }
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int dx = destX + x, dy = destY + y;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    // Each pixel in the source rectangle is written as black with full alpha
                    // rather than read back. Unity copies what the active render target actually
                    // holds.
                    for (int c = 0; c < comp; c++) pixels[(dy * width + dx) * comp + c] = (byte)(c == 3 ? 255 : 0);
                }
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (var s = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, comp == 3 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
                return s.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width;
                height = img.Height;
                comp = 4;
                pixels = img.Data;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class Sprite : Object
    {
        internal Sprite(Texture2D texture, Rect rect) { this.texture = texture; this.rect = rect; name = ""; }
        /// <summary>
        /// The pivot argument is ignored here; Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture, rect);
        public Texture2D texture { get; }
        public Rect rect { get; }
    }

    public class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth) { }
        public static RenderTexture active { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// This draws nothing; Unity renders the scene into targetTexture.
        /// </summary>
        public void Render() { }
    }

    public class BoxCollider : Component
    {
        public Vector3 size { get; set; }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; set; }
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class Animation : Behaviour
    {
        readonly List<(string name, AnimationClip clip)> clips = new List<(string, AnimationClip)>();
        AnimationClip playing;
        string playingName;
        double start;
        int fired;

        public void AddClip(AnimationClip clip, string newName) => clips.Add((newName, clip));
        public void Play(string animation)
        {
            var i = clips.FindIndex(c => c.name == animation);
            if (i < 0) return;
            playing = clips[i].clip;
            playingName = animation;
            start = Runtime.time;
            fired = 0;
            playing.events.Sort((a, b) => a.time.CompareTo(b.time));
            if (!Runtime.animations.Contains(this)) Runtime.animations.Add(this);
        }
        void Stop() { playing = null; Runtime.animations.Remove(this); }
        public bool IsPlaying(string name) => playing != null && playingName == name;

        internal void Tick()
        {
            if (!this || !on) { Stop(); return; }
            var clip = playing;
            double t = Runtime.time - start + 1e-6;
            while (playing == clip && fired < clip.events.Count && clip.events[fired].time <= t)
            {
                var e = clip.events[fired++];
                gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
            }
            if (playing == clip && t >= clip.length) Stop();
        }
    }
}
