// Stand-in for Twitter Kit for Unity (login and compose): shows nothing, prints what it would post.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class TwitterSession { public long id; public string userName; }

    public class ApiError
    {
        public int code;
        public string message;
        public override string ToString() => "[" + code + "] " + message;
    }

    public static class Twitter
    {
        public static TwitterSession Session { get; private set; }
        public static readonly List<(string Text, byte[] Image)> Posts = new List<(string, byte[])>();
        static bool ready;

        static Twitter() { Runtime.OnReset += () => { Session = null; Posts.Clear(); ready = false; }; }

        public static void AwakeInit() { }

        public static void Init() => ready = true;

        public static void LogIn(Action<TwitterSession> success, Action<ApiError> failure)
        {
            Runtime.Later(() =>
            {
                string error = !ready ? "not initialized" : Application.Online ? null : "offline";
                if (error != null)
                {
                    Runtime.Print("[twitter] login failed: " + error);
                    failure(new ApiError { code = ready ? -1009 : -1, message = error });
                    return;
                }
                long id = System.Random.Shared.NextInt64(1, long.MaxValue);
                Session = new TwitterSession { id = id, userName = "user" + id % 100000 };
                Runtime.Print("[twitter] logged in as " + Session.userName);
                success(Session);
            });
        }

        /// <summary>
        /// The cancel callback is never called here; in the real kit it runs when the user
        /// dismisses the composer.
        /// </summary>
        public static void Compose(TwitterSession session, string imageBase64, string text, string[] hashtags,
            Action<string> success, Action<ApiError> failure, Action cancel)
        {
            byte[] image = Png(imageBase64);
            Runtime.Later(() =>
            {
                string error = session == null || session != Session ? "not logged in" : image == null ? "bad image" : Application.Online ? null : "offline";
                if (error != null)
                {
                    Runtime.Print("[twitter] post failed: " + error);
                    failure(new ApiError { code = image == null ? 324 : 89, message = error });
                    return;
                }
                Posts.Add((text, image));
                Runtime.Print("[twitter] posted " + text + (image.Length > 0 ? " (image)" : ""));
                // Success gets the running count of posts as its string, where the real kit passes
                // the posted tweet's id.
                success(Posts.Count.ToString());
            });
        }

        static byte[] Png(string base64)
        {
            if (string.IsNullOrEmpty(base64)) return new byte[0];
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                return bytes.Length > 8 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G'
                    && StbImageSharp.ImageResult.FromMemory(bytes) != null ? bytes : null;
            }
            catch (Exception) { return null; }
        }
    }
}
