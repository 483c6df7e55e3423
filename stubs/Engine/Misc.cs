// Stand-in for Unity's value types, Random, QualitySettings, inspector attributes and UnityAction.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y;
        /// <summary>
        /// The z argument is ignored here, unlike Unity's Vector3, which stores it.
        /// </summary>
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float width, height;
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
