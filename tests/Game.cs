using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlleTro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh run of the game as the example starts it, with what the stand-ins printed.</summary>
public abstract class Game : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly List<KeyValuePair<OnNotificationDelegate, NotificationType>> listeners = new List<KeyValuePair<OnNotificationDelegate, NotificationType>>();

    protected Game()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Bridge.InstalledPackages.Clear();
        Bridge.PurchasesSucceed = false;
        Console.SetOut(output);
        Scenes.Register();
        Scenes.CreateLasting();
    }

    public void Dispose()
    {
        foreach (KeyValuePair<OnNotificationDelegate, NotificationType> listener in listeners)
        {
            NotificationCenter.defaultCenter.removeListener(listener.Key, listener.Value);
        }
        Engine.Reset();
    }

    /// <summary>Loads the scene and runs the frame in which its scripts start.</summary>
    protected static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Engine.Step();
        Engine.Step();
    }

    protected static void Click(string name)
    {
        UICamera.Click(GameObject.Find(name));
        Engine.Step();
    }

    protected static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static bool Shown(string name) { return GameObject.Find(name) != null; }

    protected int Printed(string line)
    {
        return output.ToString().Split('\n').Count(l => l.TrimEnd() == line);
    }

    /// <summary>Each notification of the type as it is posted: its type, and its value for a bool.</summary>
    protected List<string> Listen(NotificationType type)
    {
        List<string> posted = new List<string>();
        OnNotificationDelegate listener = note => posted.Add(note.type + (note is BoolNotification b ? " " + b.varBool : ""));
        NotificationCenter.defaultCenter.addListener(listener, type);
        listeners.Add(new KeyValuePair<OnNotificationDelegate, NotificationType>(listener, type));
        return posted;
    }
}
