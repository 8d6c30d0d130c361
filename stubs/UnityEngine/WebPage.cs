// Stand-in for the web page around a web build: page.js runs in Jint and reaches the game through SendMessage.
using System;
using System.IO;
using Jint;

namespace UnityEngine
{
    internal static class WebPage
    {
        static Jint.Engine page;

        static Jint.Engine Page
        {
            get
            {
                if (page == null)
                {
                    page = new Jint.Engine();
                    page.SetValue("pageUrl", Application.absoluteURL ?? string.Empty);
                    page.SetValue("sendMessage", new Action<string, string, object>(SendMessage));
                    page.SetValue("log", new Action<object>(m => Debug.Log("[page] " + m)));
                    page.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "page.js")));
                }
                return page;
            }
        }

        static void SendMessage(string objectName, string method, object message)
        {
            var go = GameObject.Find(objectName);
            if (go == null) Debug.LogError("[page] SendMessage: no object named " + objectName);
            else go.SendMessage(method, message == null ? null : Convert.ToString(message));
        }

        internal static void Call(string function, object[] args)
        {
            Run(() => Page.Invoke(function, args));
        }

        internal static void Eval(string script)
        {
            Run(() => Page.Execute(script));
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError("[page] " + e.Message);
            }
        }

        internal static void Close() { page = null; }
    }
}
