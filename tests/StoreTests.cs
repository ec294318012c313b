using SQLite;
using UnityEngine;
using Xunit;

public class StoreTests
{
    private readonly SQLDataService store;

    public StoreTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        store = new SQLDataService("players.db", "queue.db");
    }

    [Fact]
    public void PlayersAreStoredFoundBannedAndDeletedAndAHwidIsTakenOnce()
    {
        store.CreatePlayersDatabase();
        store.CreatePlayerData("HWID000001", "Alice");
        PlayerData fake = store.CreateFakePlayerData();
        Assert.Matches("^[A-Za-z0-9]{10}$", fake.hwid);
        Assert.Matches("^[A-Za-z0-9]{5}$", fake.name);
        Assert.Equal("Alice", store.GetPlayer("HWID000001").name);
        Assert.Equal(fake.hwid, store.GetPlayerName(fake.name).hwid);
        Assert.Equal(2, store.GetAllPlayers().Count());
        Assert.ThrowsAny<SQLiteException>(() => store.CreatePlayerData("HWID000001", "Bob"));

        store.SetIsBanned("HWID000001", "true");
        Assert.Equal("true", store.GetPlayer("HWID000001").isBanned);
        store.DeletePlayer("HWID000001");
        Assert.Null(store.GetPlayer("HWID000001"));
        store.DeletePlayersDatabase();
        Assert.ThrowsAny<SQLiteException>(() => store.GetAllPlayers().Count());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "players.db")));
    }

    [Fact]
    public void GamesAreQueuedWithTheirPlayerListsJoinedByCommas()
    {
        store.CreateGameQueueDatabase();
        store.CreateGameQueue(7, "Skirmish", "Map01", 7777, new[] { "Alice", "Bob" }, new[] { "H1", "H2" }, new[] { 0, 1 }, new[] { 3, 4 }, new[] { 1, 2 });
        GameData game = store.GetGameInQueue("7");
        Assert.Equal(("Map01", (ushort)7777), (game.map, game.port));
        Assert.Equal(new[] { "Alice,Bob", "H1,H2", "0,1", "3,4", "1,2" }, new[] { game.playerNames, game.playerHwids, game.playerFactions, game.playerColors, game.playerTeams });
        Assert.Single(store.GetAllGamesInQueue());
        store.CreateGameQueueDatabase();
        Assert.Empty(store.GetAllGamesInQueue());
    }
}
