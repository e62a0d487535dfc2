/*
 * Writes the player's fields to one fixed file as JSON and reads them back. It returns null when
 * the file is missing or cannot be parsed.
 */
using UnityEngine;
using System.IO;

public class SaveSystem
{
    public static void SavePlayer(Player player)
    {
        string path = "C:/Program Files/VelraRix/pelmenia/player.pelmenia";

        PlayerData data = new PlayerData(player);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer()
    {
        string path = "C:/Program Files/VelraRix/pelmenia/player.pelmenia";
        if (File.Exists(path))
        {
            try
            {
                return JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            }
            catch (System.ArgumentException)
            {
                // A file that cannot be parsed is treated like a missing one, so Player.LoadPlayer
                // leaves its fields as they are.
                return null;
            }
        }
        else
        {
            return null;
        }
    }
}
