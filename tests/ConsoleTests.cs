/*
 * Runs console commands through TestEnv.Do and checks their effects. These are loading warriors
 * and a battle from the backend, where a missing name leaves things as they were, map cheats that
 * act only on the map, and party and save cheats. The party commands are checked both in the live
 * model and in a freshly built PartyModel, to show that the changes persist.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConsoleTests
{
    [Fact]
    public void TheBackendBattleAndWarriorsLoadAndAMissingFileFails()
    {
        TestEnv.Boot();
        TestEnv.Do("LoadS3Warriors all", "LoadS3Warriors missing");
        // The all argument loads every backend warrior, and the missing name given after it does
        // not undo that load.
        Assert.Equal(EnemyHandler.WolfBoss, GameModel.GetWarrior("WolfBoss").ClassAttributes.enemyHandler);

        TestEnv.Do("TestS3Battle missing");
        Assert.Equal("MetaMap", Application.loadedLevelName);

        TestEnv.Do("TestS3Battle skirmish");
        Assert.Equal(("Battle", "S3Skirmish"), (Application.loadedLevelName, BattleModel.BattleId));
        Assert.Equal(new[] { "Knight", "Archer", "Mage" }, BattleModel.Players.Select(p => p.name).ToArray());
        Assert.Equal("Bandit", BattleModel.Enemies.Single().Stats.WarriorName);
        Assert.Equal(3, BattleModel.PlayerMovesRemaining);
    }

    [Fact]
    public void MapCheatsNeedTheMap()
    {
        TestEnv.StartBattle("1Forest", "node1");
        // Run during a battle, this unlock has no effect: the third node is still locked after
        // returning to the map, and unlocks only when the command is run again there.
        TestEnv.Do("UnlockAllMapNodes");

        TestEnv.Do("SkipBattle");
        Assert.Equal("MetaMap", Application.loadedLevelName);
        Assert.Contains("node1", GameModel.CompletedMapNodes);
        Assert.False(Object.FindObjectsOfType<MapNode>()[2].IsUnlocked);
        TestEnv.Do("UnlockAllMapNodes");
        Assert.True(Object.FindObjectsOfType<MapNode>()[2].IsUnlocked);
    }

    [Fact]
    public void PartyCheatsAndSaveDeletion()
    {
        TestEnv.Boot();
        TestEnv.Do("SetParty Mage Knight", "UpdateWarrior Mage 4 12");
        Assert.Equal(new[] { "Mage", "Knight" }, GameModel.PartyModel.ActivePartyMembers.Select(m => m.name).ToArray());
        Assert.Equal((4, 12), (GameModel.PartyModel.ActivePartyMembers[0].currentLevel, GameModel.PartyModel.ActivePartyMembers[0].experience));
        Assert.Equal(new[] { "Mage", "Knight" }, new PartyModel().ActivePartyMembers.Select(m => m.name).ToArray());

        string save = Path.Combine(Application.persistentDataPath, "save-local.json");
        TestEnv.Do("DeleteSaveData other");
        // Any argument other than none leaves the save in place, but quitting is still requested.
        // The flag is a shared static, so it is cleared at the end.
        Assert.True(File.Exists(save));
        Assert.True(Application.QuitRequested);
        TestEnv.Do("DeleteSaveData");
        Assert.False(File.Exists(save));
        Application.QuitRequested = false;
    }
}
