/*
 * Keeps the roster of unlocked warriors and the smaller active party, loading both from persisted
 * storage at construction and writing them back as they change. The active list holds references
 * to the same PartyMember objects as the unlocked list. Names are saved as comma-separated lists
 * and levels as a hand-built JSON string. Adding a name that was never unlocked unlocks it first,
 * with a starting level taken from the current active party.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;

public class PartyModel
{
    public List<PartyMember> ActivePartyMembers { get; private set; }
    public List<PartyMember> UnlockedPartyMembers { get; private set; }

    public PartyModel()
    {
        UnlockedPartyMembers = new List<PartyMember>();
        ActivePartyMembers = new List<PartyMember>();
        // Names are stored comma-separated; an empty stored string gives no names.
        string[] unlockedParty = PersistanceSystem.GetValueFor("Unlocked_Party_Members").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] activeParty = PersistanceSystem.GetValueFor("Active_Party_Members").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        // A warrior missing from this saved JSON starts at level 1 with no experience.
        var warriorLevels = JSON.Parse(PersistanceSystem.GetValueFor("Warrior_Levels"));
        foreach(var name in unlockedParty)
        {
            JSONNode warriorData = GetPersistedWarriorData(warriorLevels["warriors"].AsArray, name);
            if (warriorData == null)
            {
                AddUnlockedWarrior(name, 1, 0, false);
            }
            else
            {
                AddUnlockedWarrior(name, warriorData.AsObject["level"].AsInt, warriorData.AsObject["experience"].AsInt, false);
            }
        }
        // Active names are restored only after every unlocked warrior exists, so an active name
        // that is also unlocked reuses that warrior's saved level.
        foreach(var name in activeParty)
        {
            AddPartyMember(name, false);
        }
    }

    public void AddPartyMember(string warriorName, bool persist = true)
    {
        // An already unlocked warrior joins the active list with no size check; the three-member
        // cap below applies only to a name that has to be unlocked first.
        bool warriorNotUnlocked = true;
        foreach (var unlockedWarrior in UnlockedPartyMembers)
        {
            if (unlockedWarrior.name == warriorName)
            {
                warriorNotUnlocked = false;
                ActivePartyMembers.Add(unlockedWarrior);
            }
        }

        if(warriorNotUnlocked)
        {
            // The level is computed before the warrior is added, from the party as it stands: with
            // active levels 4 and 7 it is (4+7)/2 = 5.
            int level = CalculateStartingLevel();
            var addedWarrior = AddUnlockedWarrior(warriorName, level, CalculateStartingExperience(level), false);
            if (ActivePartyMembers.Count < 3)
            {
                ActivePartyMembers.Add(addedWarrior);
            }
        }
        if (persist)
        {
            PersistPartyMembers();
            PersistPartyStatuses();
        }
    }

    public void RemovePartyMember(string warriorName, bool persist = true)
    {
        foreach (var partyMember in ActivePartyMembers)
        {
            if(partyMember.name == warriorName)
            {
                ActivePartyMembers.Remove(partyMember);
                if (persist)
                {
                    PersistPartyMembers();
                }
                // Leaving the loop right after Remove is required, because continuing a foreach
                // over a list that was just changed throws; only the first match is removed, and
                // only the name lists are saved.
                break;
            }
        }
    }

    public void SetParty(string warrior1, string warrior2 = "", string warrior3 = "")
    {
        // The fresh list is empty, so a first warrior that still needs unlocking starts at level
        // 1.
        ActivePartyMembers = new List<PartyMember>();
        AddPartyMember(warrior1, false);
        if (warrior2 != string.Empty)
        {
            AddPartyMember(warrior2, false);
        }
        if (warrior3 != string.Empty)
        {
            AddPartyMember(warrior3, false);
        }
        // Levels are saved too, so warriors newly unlocked through this call keep theirs.
        PersistPartyMembers();
        PersistPartyStatuses();
    }

    //warrior->level mapping
    public void PersistPartyStatuses()
    {
        // Each entry reads like {"name":"A","level":"3","experience":"120"}, with the numbers
        // quoted as strings that the constructor turns back into integers with AsInt.
        List<string> warriorLevels = new List<string>();
        foreach(var warrior in UnlockedPartyMembers)
        {
            warriorLevels.Add ("{" + String.Format ("\"name\":\"{0}\",\"level\":\"{1}\",\"experience\":\"{2}\"", warrior.name, warrior.currentLevel, warrior.experience) + "}");
        }

        PersistanceSystem.PersistData("Warrior_Levels", "{\"warriors\":[" + String.Join (",", warriorLevels.ToArray()) + "]}");
    }

    private PartyMember AddUnlockedWarrior(string warriorName, int warriorLevel, int experience, bool persist = true)
    {
        var newPartyMember = new PartyMember() { name = warriorName, currentLevel = warriorLevel, experience = experience };
        UnlockedPartyMembers.Add(newPartyMember);
        if (persist)
        {
            PersistPartyMembers();
        }
        return newPartyMember;
    }

    private void PersistPartyMembers()
    {
        List<string> partyMemberNames = new List<string>();
        foreach(var member in UnlockedPartyMembers)
        {
            partyMemberNames.Add(member.name);
        }
        PersistanceSystem.PersistData("Unlocked_Party_Members", partyMemberNames.ToArray(), ",");

        partyMemberNames = new List<string>();
        foreach(var member in ActivePartyMembers)
        {
            partyMemberNames.Add(member.name);
        }
        PersistanceSystem.PersistData("Active_Party_Members", partyMemberNames.ToArray(), ",");
    }

    /// <summary>
    /// Returns the first entry whose name matches, or null when none does; the constructor treats
    /// null as a warrior with no saved progress.
    /// </summary>
    private JSONClass GetPersistedWarriorData(JSONArray warriorArray, string warriorToFind)
    {
        foreach(JSONClass warrior in warriorArray)
        {
            if(warrior["name"].Value == warriorToFind)
            {
                return warrior;
            }
        }
        return null;
    }

    private int CalculateStartingLevel()
    {
        if(ActivePartyMembers.Count == 0)
        {
            return 1;
        }
        int averageLevel = 0;
        foreach (PartyMember warrior in ActivePartyMembers)
        {
            averageLevel += warrior.currentLevel;
        }
        // Integer division drops the fraction before FloorToInt sees it, so levels 3 and 4 give 3.
        return Mathf.FloorToInt(averageLevel / ActivePartyMembers.Count);
    }

    private int CalculateStartingExperience(int level)
    {
        // A newcomer starts at 80% of its level's threshold, rounded; a threshold of 250 gives
        // 200.
        return Mathf.RoundToInt(BattleUtils.CalculateLevelExperienceThreshold(level) * 0.8f);
    }
}

/// <summary>
/// A plain data holder; one instance can sit in both party lists, so an edit made through either
/// list shows in both.
/// </summary>
public class PartyMember
{
    public string name;
    public int currentLevel;
    public int experience;
}
