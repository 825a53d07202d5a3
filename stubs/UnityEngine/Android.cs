// Stand-in for the Unity engine: Android Java bridge; no Java here, calls are recorded and answer default values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>"class.method" of every call since the last Engine.Reset.</summary>
        public static readonly List<string> Calls = new List<string>();

        static AndroidJavaObject()
        {
            Engine.Resetting += Calls.Clear;
        }

        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected T Record<T>(string member)
        {
            Calls.Add(className + "." + member);
            return default;
        }

        public T Call<T>(string methodName, params object[] args) => Record<T>(methodName);
        public void CallStatic(string methodName, params object[] args) { Record<object>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) => Record<T>(methodName);
        public T GetStatic<T>(string fieldName) => Record<T>(fieldName);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
