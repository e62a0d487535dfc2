/*
 * Restores the launcher version and update flag from the save file on start, or creates the folder
 * and writes a first save with the inspector values, then lets the launcher act on them.
 */
using UnityEngine;
using System.IO;

public class Player : MonoBehaviour
{
    private RMLauncher _launcher;
    public GameObject Target;

    public string Version_Launcher;
    public bool New_Launcher;

    void Start()
    {
        _launcher = Target.GetComponent<RMLauncher>();

        if(!File.Exists("C:/Program Files/VelraRix/pelmenia/player.pelmenia"))
        {
            Directory.CreateDirectory("C:/Program Files/VelraRix/pelmenia");
            SavePlayer();
        }
        else
        {
            LoadPlayer();
        }
        // Runs after loading so that AfterStart reads the restored fields.
        _launcher.AfterStart();
    }

    public void SavePlayer()
    {
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        PlayerData data = SaveSystem.LoadPlayer();
        if (data == null)
        {
            return;
        }
        Version_Launcher = data.Version_Launcher;
        New_Launcher = data.New_Launcher;
    }
}
