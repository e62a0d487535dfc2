using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

// Each test starts from an emptied C:/Program Files/VelraRix that holds the install folder, in a folder with a link C: to /.
public class LauncherTests
{
    private const string Install = "C:/Program Files/VelraRix";
    private const string Save = Install + "/pelmenia/player.pelmenia";

    public LauncherTests()
    {
        if (!Directory.Exists("C:"))
        {
            // ln makes C: in the working directory a link to the root, so the Windows-style paths
            // work on Unix; waiting ensures the link exists before the folder is cleared.
            Process.Start(new ProcessStartInfo("ln", "-s / C:") { UseShellExecute = false }).WaitForExit();
        }
        if (Directory.Exists(Install))
        {
            Directory.Delete(Install, true);
        }
        // Only an empty RMLauncher folder remains, so no save or temp file carries over between
        // tests.
        Directory.CreateDirectory(Install + "/RMLauncher");
    }

    [Fact]
    public void FirstStartSavesAndLaterStartShowsSavedVersion()
    {
        Program.Run("Version_Launcher=1.0");
        // The first start writes a save with the argument's version and New_Launcher false.
        Assert.Equal("{\"Version_Launcher\":\"1.0\",\"New_Launcher\":false}", File.ReadAllText(Save));
        // The second start shows the saved 1.0, not its own 2.0 argument.
        Assert.Equal("1.0", Program.Run("Version_Launcher=2.0").Launcher_Version.text);
    }

    [Fact]
    public void SaveFileThatIsNotJsonLeavesInspectorVersion()
    {
        Directory.CreateDirectory(Install + "/pelmenia");
        File.WriteAllText(Save, "not json");
        // Unreadable save text is expected to leave the argument's version in place.
        Assert.Equal("2.0", Program.Run("Version_Launcher=2.0").Launcher_Version.text);
    }

    [Theory]
    [InlineData("1.0", true, false)]
    [InlineData("1.1", false, true)]
    [InlineData(null, false, false)]
    public void VersionCheckComparesLastLineWithPlayerVersion(string online, bool games, bool message)
    {
        // A last line of 1.0 matches the 1.0 version and shows the games button, 1.1 shows the
        // new-version message, and an address with no file fails the download and shows neither.
        string url = online == null ? "file:///nothing/there.zip" : VersionZip(online);
        RMLauncher launcher = Program.Run("Version_Launcher=1.0", "Download_Launch_Version=" + url);
        Assert.Equal(games, launcher.Button_Games.activeSelf);
        Assert.Equal(message, launcher.New_Versione_Mex.activeSelf);
        // In every case the archive and its unpacked text are expected to be gone.
        Assert.False(File.Exists(Install + "/RMLauncher/LauncherVersion.zip"));
        Assert.False(File.Exists(Install + "/RMLauncher/VelraRix-main/LauncherVersion.txt"));
    }

    [Fact]
    public void DownloadNewVersionUnpacksLauncherSavesAndQuits()
    {
        // The new build holds the assembly that contains Application as its RMLauncher.exe, plus
        // two inner archives that are expected to be unpacked beside it in temp.
        string launcherUrl = Url("Launcher.zip", Zip(
            ("VelraRix-Test/RMLauncher.exe", File.ReadAllBytes(typeof(Application).Assembly.Location)),
            ("VelraRix-Test/UnityDll.zip", Zip(("UnityPlayer.dll", Bytes("dll")))),
            ("VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS.zip", Zip(("sharedassets0.assets.resS", Bytes("assets"))))));
        Program.Run("Version_Launcher=1.0", "Download_Launch_Version=" + VersionZip("1.1"), "Download_new_Launcher=" + launcherUrl, "DownloadNewVersion");
        Assert.True(File.Exists(Install + "/temp/VelraRix-Test/UnityPlayer.dll"));
        Assert.True(File.Exists(Install + "/temp/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS"));
        // The save takes 1.1 from the online list, not the 1.0 argument, and marks New_Launcher.
        Assert.Equal("{\"Version_Launcher\":\"1.1\",\"New_Launcher\":true}", File.ReadAllText(Save));
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void StartWithNewLauncherPatchesInstallFolderAndQuits()
    {
        Directory.CreateDirectory(Install + "/pelmenia");
        File.WriteAllText(Save, "{\"Version_Launcher\":\"1.1\",\"New_Launcher\":true}");
        Directory.CreateDirectory(Install + "/temp/VelraRix-Test/RMLauncher_Data");
        File.Copy(typeof(Application).Assembly.Location, Install + "/temp/VelraRix-Test/RMLauncher.exe");
        File.WriteAllText(Install + "/temp/VelraRix-Test/RMLauncher_Data/data", "data");
        File.WriteAllText(Install + "/RMLauncher/old.txt", "old");
        RMLauncher launcher = Program.Run();
        Assert.False(File.Exists(Install + "/RMLauncher/old.txt"));
        Assert.True(File.Exists(Install + "/RMLauncher/RMLauncher_Data/data"));
        // The build in temp holds two files, and the progress bar's maximum is expected to be 2.
        Assert.Equal(2, launcher.Patcher.maxValue);
        Assert.Equal("{\"Version_Launcher\":\"1.1\",\"New_Launcher\":false}", File.ReadAllText(Save));
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void StartWithoutNewLauncherEmptiesTemp()
    {
        Directory.CreateDirectory(Install + "/temp/VelraRix-Test");
        File.WriteAllText(Install + "/temp/Launcher.zip", "zip");
        File.WriteAllText(Install + "/temp/VelraRix-Test/RMLauncher.exe", "exe");
        Program.Run();
        Assert.False(File.Exists(Install + "/temp/Launcher.zip"));
        Assert.False(Directory.Exists(Install + "/temp/VelraRix-Test"));
    }

    [Fact]
    public void EachLinkButtonOpensItsOwnAddress()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Run("Web_Site=site", "News_1=news1", "News_2=news2", "Social_1=facebook", "Social_2=discord", "Social_3=youtube",
            "WebSite", "News1", "News2", "Facebook", "Discord", "Youtube");
        Console.SetOut(console);
        // OpenURL prints each address on its own line, so the output shows which address each
        // button opened, in order.
        Assert.Equal("site\nnews1\nnews2\nfacebook\ndiscord\nyoutube\n", output.ToString());
    }

    private static string VersionZip(string version)
    {
        return Url("LauncherVersion.zip", Zip(("VelraRix-main/LauncherVersion.txt", Bytes("0.9\n" + version + "\n"))));
    }

    private static string Url(string name, byte[] data)
    {
        string path = Path.Combine(Path.GetTempPath(), "Test" + name);
        File.WriteAllBytes(path, data);
        return "file://" + path;
    }

    private static byte[] Zip(params (string name, byte[] data)[] entries)
    {
        MemoryStream zip = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create))
        {
            foreach ((string name, byte[] data) in entries)
            {
                using (Stream entry = archive.CreateEntry(name).Open())
                {
                    entry.Write(data, 0, data.Length);
                }
            }
        }
        // The archive must be disposed first so its directory is written; ToArray still works on
        // the closed MemoryStream.
        return zip.ToArray();
    }

    private static byte[] Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }
}
