// Engine stand-in: UnityEngine.SceneManagement over the scenes the host registers; the Android
// bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable, Permission), which records each
// call to the native side and answers nothing; and the ads service (UnityEngine.Advertisements),
// ready with an ad that always plays to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        /// <summary>The load takes place at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(sceneName, mode, new AsyncOperation { progress = 0.9f });

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueLoad(sceneName, mode, op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.UnloadScene(sceneName);
    }
}

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>A handle on a Java object. Calls are recorded in <see cref="calls"/>; runOnUiThread runs
    /// its runnable; what returns an object gives a handle named after the member.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<(string target, string method, object[] args)> calls = new List<(string, string, object[])>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) => this.className = className;

        public void Call(string methodName, params object[] args)
        {
            calls.Add((className, methodName, args));
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable runnable)
                runnable();
        }

        public T GetStatic<T>(string fieldName) => Handle<T>(fieldName);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            calls.Add((className, methodName, args));
            return Handle<T>(methodName);
        }

        T Handle<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Android
{
    public static class Permission
    {
        static readonly HashSet<string> granted = new HashSet<string>();
        public static bool HasUserAuthorizedPermission(string permission) => Application.platform != RuntimePlatform.Android || granted.Contains(permission);
        /// <summary>The user grants what is asked.</summary>
        public static void RequestUserPermission(string permission) => granted.Add(permission);
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Whether an ad is loaded; a test may take it away.</summary>
        public static bool ready = true;
        public static bool IsReady(string placementId) => ready;
        public static void Show(string placementId, ShowOptions showOptions) => showOptions?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
    }
}
