using System.Collections.Generic;

/// <summary>
/// An enemy that walks toward the players and attacks the one it hates most.
/// </summary>
public class BasicEnemyHandler : IEnemyHandler
{
    protected WarriorView Warrior;
    protected GridView GridView;

    public void Init(WarriorView warrior, GridView gridView)
    {
        Warrior = warrior;
        GridView = gridView;
    }

    public virtual void PerformAction(List<WarriorView> players)
    {
    }
}

/// <summary>
/// A wolf, two tiles wide.
/// </summary>
public class WolfHandler : BasicEnemyHandler
{
}

/// <summary>
/// The wolf boss, three tiles wide and two high.
/// </summary>
public class BossWolfHandler : BasicEnemyHandler
{
}
