/*
 * Drives whole battles through the test host. Each fact starts a battle by id, feeds scripted text
 * commands such as tap and drag, and then checks the static BattleModel, the grid matrices,
 * highlight objects and warrior stats. Cells are named column x row, and enemies are named after
 * their starting cell. StartWithFactors sets chance factors of 0 or 1, so the critical, counter
 * and block outcomes each test expects are fixed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Searches players before enemies by GameObject name; First throws if no warrior has that
    /// name.
    /// </summary>
    private static WarriorView Warrior(string name) { return BattleModel.Players.Concat(BattleModel.Enemies).First(w => w.name == name); }

    /// <summary>
    /// Matrices are indexed row first, so Cell(type, 3, 1) reads row 1, column 3.
    /// </summary>
    private static ITileView Cell(MatrixType type, int x, int y) { return BattleModel.GridController.GetMatrixByType(type)[y][x]; }

    private static string[] Highlights(TileTypeEnum type)
    {
        // Sorting by name gives a fixed order, so arrays compare equal whatever order the objects
        // are found in.
        return Object.FindObjectsOfType<HighlightTileView>().Where(h => h.TileType == type).Select(h => h.name).OrderBy(n => n).ToArray();
    }

    /// <summary>Starts a battle with chance factors that its stats will read.</summary>
    private static void StartWithFactors(string battleId, float critical, float counter, float block)
    {
        TestEnv.Boot();
        // The sixth to eighth values are the critical, counter and block chances passed in.
        GameModel.StatFactors = new StatFactors(100, 30, 50, 20, 20, critical, counter, block, 0.4f, 2f);
        TestEnv.EnterBattle(battleId);
    }

    [Fact]
    public void StartingABattleBuildsTheWaveGrid()
    {
        var engine = TestEnv.StartBattle("2Cave", "node3");

        Assert.Equal(("Battle", GameState.IN_BATTLE), (Application.loadedLevelName, GameModel.CurrenGameState));
        Assert.Equal(new[] { "Knight", "Archer", "Mage" }, BattleModel.Players.Select(p => p.name).ToArray());
        Assert.Same(Warrior("Knight"), Cell(MatrixType.WARRIOR_MATRIX, 1, 1));
        // A wolf covers two tiles.
        Assert.Same(Warrior("Wolf-5x1"), Cell(MatrixType.WARRIOR_MATRIX, 6, 1));
        Assert.IsType<WallTileView>(Cell(MatrixType.WALL_MATRIX, 3, 1));
        Assert.True(engine.IsPlayerTurn);
        Assert.Empty(Engine.Exceptions);

        // A slot past the party's size leaves the party's later slots placed.
        BattleModel.GetCurrentWaveData().playerWarriorsMatrix[1][1] = 4;
        // Clearing and re-running Initialise re-places warriors from the edited matrix: slot 4
        // exceeds the three-member party, so the Knight's cell places nobody.
        BattleModel.ClearCurrentWarriors();
        Object.FindObjectOfType<WarriorsContainerView>().Initialise();
        Assert.Equal(new[] { "Archer", "Mage" }, BattleModel.Players.Select(p => p.name).ToArray());
    }

    [Fact]
    public void SelectingThenDraggingMovesTheWarrior()
    {
        var engine = TestEnv.StartBattle("1Forest");
        Assert.True(engine.IsPlayerTurn);

        TestEnv.Do("tap Knight");
        var walkable = Highlights(TileTypeEnum.WalkableHighlight);
        Assert.Contains("3x1", walkable);
        // The Knight's own cell 1x1 is not offered as a walkable tile.
        Assert.DoesNotContain("1x1", walkable);
        Assert.DoesNotContain("0x2", walkable);
        Assert.Empty(Highlights(TileTypeEnum.TargetHighlight));

        TestEnv.Do("drag Knight 3x1");
        var knight = Warrior("Knight");
        Assert.Equal(new GridPos { x = 3, y = 1 }, knight.CurrentGridPos);
        Assert.Same(knight, Cell(MatrixType.WARRIOR_MATRIX, 3, 1));
        Assert.Null(Cell(MatrixType.WARRIOR_MATRIX, 1, 1));
        // Columns grow to the right and rows grow downward in world y: cell 3x1 sits 3 tiles right
        // of and 1 tile below the grid parent.
        Assert.Equal(knight.transform.parent.position + new Vector3(3 * GameModel.TileSize, -GameModel.TileSize), knight.transform.position);
        // A turn starts with 3 moves (see the reset to 3 after the enemy turn below), and this
        // drag spends one.
        Assert.Equal(2, BattleModel.PlayerMovesRemaining);
        Assert.Empty(Highlights(TileTypeEnum.WalkableHighlight));
    }

    [Fact]
    public void ACriticalHitIsCounteredAndADefeatPaysGold()
    {
        StartWithFactors("0Tutorial", critical: 1, counter: 1, block: 0);
        TestEnv.Do("SkipConversation");
        var knight = Warrior("Knight");
        var goblin = Warrior("Goblin-3x2");
        var archer = Warrior("Archer");
        TestEnv.Do("drag Knight 2x2", "tap Knight");
        // After stepping next to it, the Goblin's cell is the only target offered.
        Assert.Equal(new[] { "3x2" }, Highlights(TileTypeEnum.TargetHighlight));

        TestEnv.Do("tap 3x2");
        // Twice the Knight's 120 to 122 physical damage; the Goblin lives and counters.
        Assert.InRange(goblin.Stats.MaxHealth - goblin.Stats.Health, 240, 244);
        Assert.True(knight.Stats.Health < knight.Stats.MaxHealth);
        Assert.True(goblin.Stats.HateLevels[knight] > 0);

        // At 1 health, any hit from the Archer kills.
        goblin.Stats.Health = 1;
        int gold = GameModel.CurrencyModel.Gold;
        TestEnv.Do("tap Archer", "tap 3x2");
        Assert.Equal(0, goblin.Stats.Health);
        Assert.Null(Cell(MatrixType.WARRIOR_MATRIX, 3, 2));
        Assert.False(goblin.gameObject.activeSelf);
        Assert.Equal(1, archer.Stats.Kills);
        // The defeat pays 3 gold, counted both in the player's currency and in the battle's
        // earnings.
        Assert.Equal(gold + 3, GameModel.CurrencyModel.Gold);
        Assert.Equal(3, BattleModel.GoldEarned);
    }

    [Fact]
    public void ABlockTakesOffItsShare()
    {
        StartWithFactors("1Forest", critical: 0, counter: 0, block: 1);
        var goblin = Warrior("Goblin-5x1");
        // Two moves bring the Knight next to the Goblin at 5x1 before it attacks.
        TestEnv.Do("drag Knight 3x1", "tap Knight", "drag Knight 4x1", "tap Knight", "tap 5x1");
        // 72 to 74 is about 60 percent of the Knight's 120 to 122, so with block at 1 a block
        // removes roughly 40 percent.
        Assert.InRange(goblin.Stats.MaxHealth - goblin.Stats.Health, 72, 74);
    }

    [Fact]
    public void ABreakableBreaksAfterItsHits()
    {
        TestEnv.StartBattle("1Forest");
        TestEnv.Do("drag Mage 3x3", "tap Mage", "tap 4x4");
        var breakable = (BreakableTileView)Cell(MatrixType.BREAKABLE_MATRIX, 4, 4);
        // The first hit only counts toward breaking.
        Assert.Equal(1, breakable.Hits);

        TestEnv.Do("tap Mage", "tap 4x4");
        Assert.Null(Cell(MatrixType.BREAKABLE_MATRIX, 4, 4));
        Assert.False(breakable.gameObject.activeSelf);
        // Once broken, the cell no longer blocks, so a path from 4x3 into 4x4 exists.
        Assert.NotEmpty(BattleModel.GridController.GetPathFor(new GridSubSection { startPos = new GridPos { x = 4, y = 3 }, endPos = new GridPos { x = 4, y = 4 } }));
    }

    [Fact]
    public void EnemiesActWhenThePlayersMovesOrTimeRunOut()
    {
        var engine = TestEnv.StartBattle("1Forest");
        var goblin = Warrior("Goblin-5x1");
        TestEnv.Do("tap Knight", "drag Knight 3x1", "tap Archer", "drag Archer 1x2");
        // Two of the three moves are spent.
        Assert.Equal(1, BattleModel.PlayerMovesRemaining);

        // The last move passes the turn: the nearest goblin closes on the Knight and strikes.
        TestEnv.Do("tap Mage", "drag Mage 2x3");
        Assert.Equal(1, CombatController.Distance(goblin, Warrior("Knight")));
        Assert.True(Warrior("Knight").Stats.Health < Warrior("Knight").Stats.MaxHealth);
        Assert.True(engine.IsPlayerTurn);
        // After the enemy turn, the player's turn begins again with a full 3 moves.
        Assert.Equal(3, BattleModel.PlayerMovesRemaining);

        // Waiting out the timer passes the turn too.
        var health = Warrior("Knight").Stats.Health;
        // No move is made here, so the turn passes only because the wait runs out the turn time.
        TestEnv.Do("wait 25");
        Assert.True(Warrior("Knight").Stats.Health < health);
        Assert.Equal(3, BattleModel.PlayerMovesRemaining);
    }

    [Fact]
    public void AManaAttackOnATargetOutsideItsPatternIsAPlainAttack()
    {
        TestEnv.StartBattle("0Tutorial", "node1");
        TestEnv.Do("SkipConversation", "drag ManaBuff Archer");
        // Without targets, the whole area of the next mana level is highlighted.
        BattleUtils.HighlightAoeTiles(Warrior("Archer"), Object.FindObjectOfType<GridView>(), false);
        Assert.Contains("2x2", Highlights(TileTypeEnum.AOEHighlight));
        // 3x2 is the Goblin's cell, as its name Goblin-3x2 shows.
        TestEnv.Do("tap Archer", "tap 3x2");
        var goblin = Warrior("Goblin-3x2");
        Assert.True(goblin.Stats.Health < goblin.Stats.MaxHealth);
        Assert.Equal(1, Warrior("Archer").Stats.Mana);
    }

    [Fact]
    public void ASkippedWaveEndsOnceAndTheBattleReturnsToTheMap()
    {
        TestEnv.StartBattle("1Forest");
        // SkipWave is sent twice; an empty exception list shows the second skip did not end the
        // battle a second time.
        TestEnv.Do("SkipWave", "SkipWave", "wait 25", "tap Continue");
        Assert.Equal("MetaMap", Application.loadedLevelName);
        Assert.Contains("node2", GameModel.CompletedMapNodes);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AOneShotTrapSpringsOnlyOnce()
    {
        TestEnv.StartBattle("1Forest");
        TestEnv.Do("SkipWave");
        var knight = Warrior("Knight");
        // The Knight enters 3x2, leaves for 2x2, then enters 3x2 again, so the trap there is
        // stepped on twice.
        foreach (var x in new[] { 3, 2, 3 })
        {
            SystemModel.EventManager.TriggerEvent(new MoveWarriorEvent(knight, new GridPos { x = x, y = 2 }));
            Host.Settle();
        }
        var log = GameObject.Find("BattleLog").GetComponent<UnityEngine.UI.Text>().text;
        // Single with a predicate requires exactly one matching log line, so a second springing
        // fails the test.
        Assert.Single(log.Split('\n'), line => line == "Knight springs a trap");
    }
}
