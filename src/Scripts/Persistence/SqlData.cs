/*
 * Stores players and queued games in two SQLite files under the data directory through
 * SQLite4Unity3d, with PlayerData rows keyed by hwid and GameData rows keyed by gameid. Each table
 * has to be made by its Create method before rows are read or written. A game's per-player arrays
 * are flattened into comma-joined strings, so position i in every list belongs to the same player.
 */
using System.IO;
using UnityEngine;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using TMPro;

/// <summary>
/// One queued game; playerNames, playerHwids, playerFactions, playerColors and playerTeams are
/// comma-separated lists in the same player order.
/// </summary>
public class GameData
{
    [PrimaryKey]
    public int gameid { get; set; }
    public string gameName { get; set; }
    public string map { get; set; }
    public ushort port { get; set; }
    public string playerNames { get; set; }
    public string playerHwids { get; set; }
    public string playerFactions { get; set; }
    public string playerColors { get; set; }
    public string playerTeams { get; set; }
}

public class PlayerData
{
    [PrimaryKey]
    public string hwid { get; set; }
    public string name { get; set; }
    public string registerDate { get; set; }
    /// <summary>
    /// Held as text; CreatePlayerData writes "false", and SetIsBanned stores whatever string it is
    /// given.
    /// </summary>
    public string isBanned { get; set; }
}

public class SQLDataService
{
    private SQLiteConnection playerDatabaseConnection;
    private SQLiteConnection gameQueueDatabaseConnection;
    public SQLDataService(string playerDatabaseName, string gameQueueDatabaseName)
    {
        string playersDatabasePath = $"{Utilities.GetDataDirectory("")}/{playerDatabaseName}";
        string gameQueueDatabasePath = $"{Utilities.GetDataDirectory("")}/{gameQueueDatabaseName}";

        // ReadWrite with Create opens each file and makes it first if it does not exist yet.
        playerDatabaseConnection = new SQLiteConnection(playersDatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        gameQueueDatabaseConnection = new SQLiteConnection(gameQueueDatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
    }

    public void CreatePlayersDatabase()
    {
        playerDatabaseConnection.CreateTable<PlayerData>();
    }

    public void DeletePlayersDatabase()
    {
        playerDatabaseConnection.DropTable<PlayerData>();
    }

    /// <summary>
    /// hwid is the primary key, so inserting a second player with an existing hwid breaks the
    /// table's uniqueness constraint.
    /// </summary>
    public PlayerData CreatePlayerData(string hwid, string name)
    {
        PlayerData p = new()
        {
            hwid = hwid,
            name = name,
            registerDate = DateTime.Now.ToString(),
            isBanned = "false"
        };

        playerDatabaseConnection.Insert(p);
        return p;
    }

    public PlayerData CreateFakePlayerData()
    {
        PlayerData p = new()
        {
            hwid = Utilities.GenerateRandomString(10),
            name = Utilities.GenerateRandomString(5),
            registerDate = DateTime.Now.ToString(),
            isBanned = "false"
        };
        
        playerDatabaseConnection.Insert(p);
        return p;
    }

    public PlayerData GetPlayer(string hwid)
    {
        // FirstOrDefault yields null when no player has that hwid.
        return playerDatabaseConnection.Table<PlayerData>().Where(x => x.hwid.Equals(hwid)).FirstOrDefault();
    }

    public PlayerData GetPlayerName(string name)
    {
        // Names are not a key, so several players may share one; only the first match is returned,
        // or null when there is none.
        return playerDatabaseConnection.Table<PlayerData>().Where(x => x.name.Equals(name)).FirstOrDefault();
    }

    public IEnumerable<PlayerData> GetAllPlayers()
    {
        return playerDatabaseConnection.Table<PlayerData>();
    }

    /// <summary>
    /// hwid must belong to a stored player, since name and registerDate are copied from its row
    /// before Update rewrites the row with the same hwid.
    /// </summary>
    public void SetIsBanned(string hwid, string isBanned)
    {
        PlayerData playerData = GetPlayer(hwid);

        PlayerData p = new() 
        {
            hwid = hwid,
            name = playerData.name,
            registerDate = playerData.registerDate,
            isBanned = isBanned
        };

        playerDatabaseConnection.Update(p);
    }

    public void DeletePlayer(string hwid)
    {
        playerDatabaseConnection.Delete<PlayerData>(hwid);
    }

    public void CreateGameQueueDatabase()
    {
        // Dropping the table before creating it means every call empties the queue.
        gameQueueDatabaseConnection.DropTable<GameData>();
        gameQueueDatabaseConnection.CreateTable<GameData>();
    }
        
    public GameData CreateGameQueue(int gameid, string gameName, string map, ushort port, string[] playerNames, string[] playerHwids, int[] playerFactions, int[] playerColors, int[] playerTeams)
    {
        // Each array needs at least one element, because element 0 is read before the loop.
        // Example: names {"A","B","C"} become "A,B,C" and teams {1,2} become "1,2"; a value that
        // itself contains a comma can no longer be told apart after joining.
        string cPlayerNames = $"{playerNames[0]}";
        for (int i = 1; i < playerNames.Length; i++)
        {
            cPlayerNames = $"{cPlayerNames},{playerNames[i]}";
        }

        string cPlayerHwids = $"{playerHwids[0]}";
        for (int i = 1; i < playerHwids.Length; i++)
        {
            cPlayerHwids = $"{cPlayerHwids},{playerHwids[i]}";
        }

        string cPlayerFactions = $"{playerFactions[0]}";
        for (int i = 1; i < playerFactions.Length; i++)
        {
            cPlayerFactions = $"{cPlayerFactions},{playerFactions[i]}";
        }

        string cPlayerColors = $"{playerColors[0]}";
        for (int i = 1; i < playerColors.Length; i++)
        {
            cPlayerColors = $"{cPlayerColors},{playerColors[i]}";
        }

        string cPlayerTeams = $"{playerTeams[0]}";
        for (int i = 1; i < playerTeams.Length; i++)
        {
            cPlayerTeams = $"{cPlayerTeams},{playerTeams[i]}";
        }

        GameData g = new()
        {
            gameid = gameid,
            gameName = gameName,
            map = map,
            port = port,
            playerNames = cPlayerNames,
            playerHwids = cPlayerHwids,
            playerFactions = cPlayerFactions,
            playerColors = cPlayerColors,
            playerTeams = cPlayerTeams
        };

        gameQueueDatabaseConnection.Insert(g);
        return g;
    }

    public GameData GetGameInQueue(string gameid)
    {
        // Returns the first row the filter matches, or null when none does.
        return gameQueueDatabaseConnection.Table<GameData>().Where(x => x.gameid.Equals(gameid)).FirstOrDefault();
    }

    public IEnumerable<GameData> GetAllGamesInQueue()
    {
        return gameQueueDatabaseConnection.Table<GameData>();
    }
}
