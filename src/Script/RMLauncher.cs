/*
 * Checks for a newer launcher and installs it across two runs that share one save file. Each start
 * compares the saved version with the last line of a downloaded text file, then shows either the
 * games button or an update message. Downloading an update unpacks it into a temp folder, saves
 * the flag and the new version, starts that copy elevated and quits. That copy sees the flag,
 * copies itself over the install folder, clears the flag and restarts the installed executable,
 * which then removes the temp files.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.IO.Compression;
using System;

public class RMLauncher : MonoBehaviour
{
    [Header("Extra")]
    public GameObject Target;
    private Player _player;
    public GameObject Button_Games;

    [Header("Launcher")]
    public string Download_Launch_Version;
    public Text Launcher_Version;
    private string _newestVersion;
    public string Download_new_Launcher;
    public Slider Patcher;
    UnityWebRequest New_Download;
    public Text Kb;
    public GameObject New_Versione_Mex;

    [Header("Extra Link")]
    public string Web_Site;
    public string News_1;
    public string News_2;
    public string Social_1;
    public string Social_2;
    public string Social_3;

    void Start()
    {
        Kb.text = "Current Version";
        Screen.SetResolution(1920, 1080, false);
        _player = Target.GetComponent<Player>();
    }

    public void AfterStart()
    {
        Launcher_Version.text = _player.Version_Launcher;

        // A set flag means this process is the copy unpacked in the temp folder. It replaces the
        // whole install folder with its own files, and CopyDirectory then starts the installed
        // executable and quits.
        if (_player.New_Launcher == true)
        {
            Directory.Delete("C:/Program Files/VelraRix/RMLauncher", true);
            Directory.CreateDirectory("C:/Program Files/VelraRix/RMLauncher");
            CopyDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test", "C:/Program Files/VelraRix/RMLauncher");
        }
        else
        {
            // On a normal run this removes the archive and the unpacked copy left over from a
            // finished update.
            if(Directory.Exists("C:/Program Files/VelraRix/temp"))
            {
                File.Delete("C:/Program Files/VelraRix/temp/Launcher.zip");
                if (Directory.Exists("C:/Program Files/VelraRix/temp/VelraRix-Test"))
                {
                    Directory.Delete("C:/Program Files/VelraRix/temp/VelraRix-Test", true);
                }
            }
        }
        StartCoroutine(DownloadLauncherVersion());
    }

    IEnumerator DownloadLauncherVersion()
    {
        UnityWebRequest www = new UnityWebRequest(Download_Launch_Version, UnityWebRequest.kHttpVerbGET);
        www.downloadHandler = new DownloadHandlerFile("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
        yield return www.SendWebRequest();
        // If the request fails, neither the games button nor the update message is shown.
        if (www.result == UnityWebRequest.Result.Success)
        {
            // The archive must hold a top-level folder containing the text file that is read next.
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip", "C:/Program Files/VelraRix/RMLauncher");

            string path = "C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt";
            ReadTextFile(path);
        }
    }

    void ReadTextFile(string _path)
    {
        StreamReader reader = new StreamReader(_path);
        // Each line overwrites the one before, so only the last line is kept: "1.0\n1.2" yields
        // "1.2".
        while (!reader.EndOfStream)
        {
            _newestVersion = reader.ReadLine();
        }
        reader.Close();

        // This is an exact string comparison, so any difference offers an update, not only a
        // higher number: "1.2" and "1.2 " count as different.
        if (_player.Version_Launcher == _newestVersion)
        {
            Launcher_Version.text = _player.Version_Launcher;
            Button_Games.SetActive(true);
        }
        else
        {
            New_Versione_Mex.SetActive(true);
        }
        StartCoroutine(DeleteCheckVersion());
    }

    IEnumerator DeleteCheckVersion()
    {
        yield return new WaitForSeconds(0.1f);
        // ExtractToDirectory fails if a file it writes already exists, so the zip and text file
        // are removed before the next check.
        File.Delete("C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt");
        File.Delete("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
    }


    public void DownloadNewVersion()
    {
        StartCoroutine(DownloadNewLauncherVersion());
    }

    IEnumerator DownloadNewLauncherVersion()
    {
        if (!File.Exists("C:/Program Files/VelraRix/temp"))
        {
            Directory.CreateDirectory("C:/Program Files/VelraRix/temp");
        }

        UnityWebRequest www = new UnityWebRequest(Download_new_Launcher, UnityWebRequest.kHttpVerbGET);
        www.downloadHandler = new DownloadHandlerFile("C:/Program Files/VelraRix/temp/Launcher.zip");
        New_Download = www;
        yield return www.SendWebRequest();
        if (New_Download.result == UnityWebRequest.Result.Success)
        {
            // Unpacks the launcher archive first, then two zips stored inside it, each into the
            // folder that holds it.
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/Launcher.zip", "C:/Program Files/VelraRix/temp");
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test/UnityDll.zip", "C:/Program Files/VelraRix/temp/VelraRix-Test");

            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS.zip", "C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher_Data");

            // The version saved here is the one found by the last check, so the update run records
            // the version it was offered.
            _player.New_Launcher = true;
            _player.Version_Launcher = _newestVersion;

            var _info = new ProcessStartInfo();
            _info.FileName = "C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher.exe";
            _info.Verb = "runas";
            _info.UseShellExecute = true;
            Process.Start(_info);

            // Both copies use the same fixed save path, so the unpacked copy reads this flag when
            // it starts.
            _player.SavePlayer();
            yield return new WaitForSeconds(0.1f);
            Application.Quit();
        }
    }


    private void CopyDirectory(string sourceDir, string destinationDir)
    {
        // Lists every file in all subfolders, so the slider counts files, not bytes.
        string[] files = Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories);

        Patcher.maxValue = files.Length;
        int i = 0;

        foreach (string file in files)
        {
            // Swaps the source prefix for the destination: temp/VelraRix-Test/RMLauncher_Data/a
            // becomes RMLauncher/RMLauncher_Data/a, and missing subfolders are created on the next
            // lines.
            string destFile = file.Replace(sourceDir, destinationDir);
            string destDir = Path.GetDirectoryName(destFile);
            Directory.CreateDirectory(destDir);

            File.Copy(file, destFile, true);
            i++;
            Patcher.value = i;
            // Shows how many files have been copied: after 42 of 300 it shows 42.
            Kb.text = "Patch Extraction : " + Patcher.value.ToString();
        }

        OnCopyComplete();
    }

    void OnCopyComplete()
    {
        Kb.text = "Current Version";

        var _info = new ProcessStartInfo();
        _info.FileName = "C:/Program Files/VelraRix/RMLauncher/RMLauncher.exe";
        _info.Verb = "runas";
        _info.UseShellExecute = true;
        Process.Start(_info);
        // Clearing the flag stops the restarted copy from copying again, so it takes the temp
        // cleanup branch instead.
        _player.New_Launcher = false;
        _player.SavePlayer();
        Application.Quit();
    }


    public void WebSite()
    {
        Application.OpenURL(Web_Site);
    }

    public void News1()
    {
        Application.OpenURL(News_1);
    }

    public void News2()
    {
        Application.OpenURL(News_2);
    }

    public void Facebook()
    {
        Application.OpenURL(Social_1);
    }

    public void Discord()
    {
        Application.OpenURL(Social_2);
    }

    public void Youtube()
    {
        Application.OpenURL(Social_3);
    }
}
