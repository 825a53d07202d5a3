using System;
using UnityEngine;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>Start program: registers the scenes, builds the main menu (or, with "tutorial", the tutorial battle), runs the frame loop, quits.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool tutorial = args.Length > 0 && args[0] == "tutorial";
        SceneManager.RegisterScene("Hangar", MainMenuScene.Build);
        SceneManager.RegisterScene("Tutorial", TutorialScene.Build);
        Debug.Log("Data folder: " + Engine.DataFolder);

        SceneManager.LoadScene("Hangar");
        if (tutorial)
        {
            // Once the welcome window is up (on a first start, after the benchmark), the player presses its start
            // button: the game makes the tutorial room and loads its scene. A finished tutorial shows no window: the menu stays.
            var welcome = SingletonObject<WelcomeScreenViewer>.Instance.tutorialWelcomeWindow;
            while (!welcome.activeInHierarchy && Time.time < 10f) Engine.Step();
            if (welcome.activeInHierarchy) welcome.GetComponentInChildren<Button>().onClick.Invoke();
            Input.SetAxis("Vertical", 1f); // full ahead
        }
        float seconds = tutorial ? 60f : 10f;
        for (int i = 0; i < seconds * 60 && Engine.IsRunning; i++) Engine.Step();
        Application.Quit();
    }

    /// <summary>Adds T to a new object with its inspector fields set before Awake, as the scene holds them.</summary>
    public static T Add<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    public static GameObject Go(string name, Component parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }
}
