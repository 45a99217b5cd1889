// Stand-in for Unity's Android bridge: a stand-in activity that watches every ad and logs analytics (no Android here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The UnityPlayer class's "currentActivity" is the stand-in activity; other objects are plain
    /// maps (put stores).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        private readonly Dictionary<string, object> map = new Dictionary<string, object>();

        /// <summary>
        /// The arguments are ignored and no Java object is made, whereas Unity builds a real Java
        /// instance of the class through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        /// <summary>
        /// Only these method names get an answer, and it is canned behaviour rather than a JNI
        /// call; any other name throws InvalidOperationException, where Unity would raise
        /// AndroidJavaException.
        /// </summary>
        private object Invoke(string method, object[] args)
        {
            switch (method)
            {
                case "unityShowAd":
                    {
                        // (position, callback object name, callback method): answered next frame, ad watched.
                        string position = (string)args[0];
                        string objectName = (string)args[1];
                        string callback = (string)args[2];
                        Debug.Log("[Ad] " + position);
                        Engine.Post(() =>
                        {
                            GameObject receiver = GameObject.Find(objectName);
                            if (receiver) receiver.SendMessage(callback, position + "|0");
                            else Debug.LogError("[Ad] no object named " + objectName + " for the ad callback");
                        });
                        return null;
                    }
                case "unityIsEnabledAd":
                    return true;
                case "unityLogEventMap":
                    return new AndroidJavaObject("java.util.HashMap");
                case "put":
                    map[(string)args[0]] = args[1];
                    return null;
                case "unityLogEvent":
                    Debug.Log("[Analytics] " + Join(args));
                    return null;
                case "UMengEvent":
                    Debug.Log("[UMeng] " + Join(args));
                    return null;
                case "InitUmengSDK":
                    Debug.Log("[UMeng] init " + Join(args));
                    return null;
                default:
                    throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + method);
            }
        }

        private static string Join(object[] args)
        {
            var parts = new List<string>();
            foreach (object a in args)
            {
                string s = a?.ToString();
                if (!string.IsNullOrEmpty(s)) parts.Add(s);
            }
            return string.Join(" ", parts);
        }

        public override string ToString()
        {
            if (map.Count == 0) return "{}";
            var parts = new List<string>();
            foreach (var p in map) parts.Add(p.Key + "=" + p.Value);
            return "{" + string.Join(", ", parts) + "}";
        }

        /// <summary>
        /// This only empties the map, whereas Unity's Dispose releases the underlying Java
        /// reference.
        /// </summary>
        public void Dispose()
        {
            map.Clear();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
