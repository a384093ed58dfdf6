using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the levels of one world from the comma string under DATA, four fields per level.
/// </summary>
public class PlayerUtils {

    public List<Player> LoadLevelsOfWorld(int nWorld) {
        List<Player> listPlayers = new List<Player>();
        string[] arrayLevelData = PlayerPrefs.GetString("DATA").Split(',');
        int nFirstLevel = nWorld * 100;
        int nLastLevel = nFirstLevel + Mathf.Min(100, 297 - 100 * nWorld);
        for (int i = nFirstLevel; i < nLastLevel; i++) {
            Player pPlayer = new Player();
            pPlayer.Level = i + 1;
            pPlayer.Locked = bool.Parse(arrayLevelData[i*4]);
            pPlayer.Stars = int.Parse(arrayLevelData[i*4 + 1]);
            pPlayer.HightScore = int.Parse(arrayLevelData[i*4 + 2]);
            listPlayers.Add(pPlayer);
        }
        return listPlayers;
    }
}
