// Does Unity's part for the launcher's scene and no more.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Program
{
    public static void Main(string[] args)
    {
        RMLauncher launcher = Run(args);
        Console.WriteLine("Launcher_Version: " + launcher.Launcher_Version.text);
        Console.WriteLine("Kb: " + launcher.Kb.text);
        Console.WriteLine("Patcher: " + launcher.Patcher.value + " of " + launcher.Patcher.maxValue);
        Console.WriteLine("Button_Games shown: " + launcher.Button_Games.activeSelf);
        Console.WriteLine("New_Versione_Mex shown: " + launcher.New_Versione_Mex.activeSelf);
        Console.WriteLine("Quit: " + Application.hasQuit);
    }

    // The scene's wiring: one start of the launcher.
    public static RMLauncher Run(params string[] args)
    {
        // The quit flag is static and outlives a run, so it is cleared first, or a quit in an
        // earlier run would block this run's coroutines and messages.
        Application.hasQuit = false;
        GameObject launcherObject = new GameObject();
        GameObject playerObject = new GameObject();
        RMLauncher launcher = launcherObject.AddComponent<RMLauncher>();
        Player player = playerObject.AddComponent<Player>();
        launcher.Target = playerObject;
        player.Target = launcherObject;
        launcher.Launcher_Version = new Text();
        launcher.Kb = new Text();
        launcher.Patcher = new Slider();
        launcher.Button_Games = new GameObject();
        launcher.Button_Games.SetActive(false);
        launcher.New_Versione_Mex = new GameObject();
        launcher.New_Versione_Mex.SetActive(false);

        foreach (string arg in args)
        {
            // A limit of two keeps any later '=' in the value: "A=b=c" sets field A to "b=c".
            string[] setting = arg.Split(new[] { '=' }, 2);
            foreach (MonoBehaviour component in new MonoBehaviour[] { launcher, player })
            {
                // Each setting goes to every component with a public field of that name, as a
                // string, so it fits only string fields; unknown names and arguments without '='
                // are skipped here.
                FieldInfo field = component.GetType().GetField(setting[0]);
                if (setting.Length == 2 && field != null)
                {
                    field.SetValue(component, setting[1]);
                }
            }
        }

        // The launcher starts before the player; then each argument without '=' goes to the
        // launcher as a button press, in order, until something calls Application.Quit.
        launcherObject.SendMessage("Start");
        playerObject.SendMessage("Start");
        foreach (string arg in args)
        {
            if (!arg.Contains("=") && !Application.hasQuit)
            {
                launcherObject.SendMessage(arg);
            }
        }
        return launcher;
    }
}
