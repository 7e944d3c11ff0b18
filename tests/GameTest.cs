using System;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new engine with empty prefs and the host's scenes, and fails if a script threw.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        AdsManager.Instance.calls.Clear();
        Store.paid = false;
        Game.Setup(false);
    }

    public void Dispose() => Assert.Empty(Engine.exceptions);

    protected static GameObject Find(string name) => Engine.sceneObjects.First(go => go.name == name);

    protected static T Find<T>(string name) => Find(name).GetComponent<T>();

    protected static T Get<T>(object target, string field)
    {
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null) return (T)info.GetValue(target);
        }
    }

    protected static void Run(float seconds) => Engine.Run(seconds);

    // Loads Gameplay on that level, lets its scripts start and closes the objective dialog.
    protected static Gamemanager StartLevel(int level = 0)
    {
        PlayerPrefs.SetInt("Level", level);
        Application.LoadLevel("Gameplay");
        Engine.Step();
        Gamemanager._gameManagerInstance.OnObjectiveOK();
        return Gamemanager._gameManagerInstance;
    }
}
