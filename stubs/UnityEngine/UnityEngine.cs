// Stand-in for the Unity engine (UnityEngine): a plain replacement so that the launcher's scripts run
// outside Unity. It has no frame loop, window or browser; only the members that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class MonoBehaviour
    {
        /// <summary>
        /// Runs the whole routine at once, sleeping for each WaitForSeconds and stopping once
        /// hasQuit is set, unlike Unity, which runs it to its first yield and resumes it on later
        /// frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            while (!Application.hasQuit && routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                if (wait != null)
                {
                    Thread.Sleep((int)(wait.seconds * 1000));
                }
            }
        }
    }

    public class GameObject
    {
        private List<MonoBehaviour> components = new List<MonoBehaviour>();

        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // As Unity calls Start and a button's method.
        public void SendMessage(string methodName)
        {
            // A name that no component has is skipped silently here, whereas Unity by default logs
            // an error when a message has no receiver.
            foreach (MonoBehaviour component in components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(component, null);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen)
        {
        }
    }

    public static class Application
    {
        public static bool hasQuit;

        public static void OpenURL(string url)
        {
            Console.WriteLine(url);
        }

        /// <summary>
        /// Only sets a flag; unlike a Unity player, the process keeps running.
        /// </summary>
        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        // Makes a T without calling a constructor, as Unity does.
        public static T FromJson<T>(string json)
        {
            object obj = FormatterServices.GetUninitializedObject(typeof(T));
            try
            {
                JsonConvert.PopulateObject(json, obj);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
            return (T)obj;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text;
    }

    public class Slider
    {
        public float value;
        public float maxValue;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";

        public enum Result
        {
            Success,
            ConnectionError
        }

        private string url;
        public DownloadHandlerFile downloadHandler;
        public Result result { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
        }

        public UnityWebRequest SendWebRequest()
        {
            try
            {
                new System.Net.WebClient().DownloadFile(url, downloadHandler.path);
                result = Result.Success;
            }
            catch (Exception)
            {
                result = Result.ConnectionError;
            }
            return this;
        }
    }

    public class DownloadHandlerFile
    {
        public readonly string path;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }
    }
}
