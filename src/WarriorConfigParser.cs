/*
 * First collects every class of warriorClasses into a list, in file order. Then, for each entry of
 * warriorData, it builds a WarriorGroupData and registers a WarriorModel with GameModel, using the
 * class attributes found at that entry's classIndex. ParseClassAttributes turns one
 * classAttributes object into a ClassAttributes, including its attribute weights, its optional
 * enemy handler and its elemental attack patterns.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using WarriorConfig;

/// <summary>
/// Reads a warrior config in the layout of the WarriorConfig component (warriorClasses with an id
/// and class attributes, warriorData naming a class by index) and adds a WarriorModel per warrior.
/// </summary>
public class WarriorConfigParser
{
    public void ParseWarriorConfig(string configText)
    {
        var config = JSON.Parse(configText);
        var classes = new List<WarriorClassData>();
        foreach (JSONClass warriorClass in config["warriorClasses"].AsArray)
        {
            classes.Add(new WarriorClassData { id = warriorClass["id"].Value, classAttributes = ParseClassAttributes(warriorClass["classAttributes"]) });
        }
        foreach (JSONClass warrior in config["warriorData"].AsArray)
        {
            var data = new WarriorGroupData
            {
                warriorName = warrior["warriorName"].Value,
                classIndex = warrior["classIndex"].AsInt,
                levelCap = warrior["levelCap"].AsInt,
                buffDrop = warrior["buffDrop"].Value
            };
            // classIndex is a position in the classes list, not a class id: 1 picks the second
            // class in warriorClasses, and an index past the end throws.
            GameModel.AddWarrior(new WarriorModel(data.warriorName, classes[data.classIndex].classAttributes, data.levelCap, data.buffDrop));
        }
    }

    private ClassAttributes ParseClassAttributes(JSONNode node)
    {
        var weights = node["attributeWeights"];
        var attributes = new ClassAttributes
        {
            baseAttributePoints = node["baseAttributePoints"].AsInt,
            attributeWeights = new Attributes(weights["STR"].AsInt, weights["SKL"].AsInt, weights["CRG"].AsInt, weights["WIS"].AsInt),
            movementRange = node["movementRange"].AsInt,
            attackRange = node["attackRange"].AsInt,
            healthMultiplier = node["healthMultiplier"].AsFloat,
            physicalDamageMultiplier = node["physicalDamageMultiplier"].AsFloat,
            elementalDamageMultiplier = node["elementalDamageMultiplier"].AsFloat,
            level2ElementalMultiplier = node["level2ElementalMultiplier"].AsFloat,
            level3ElementalMultiplier = node["level3ElementalMultiplier"].AsFloat,
            hateMultiplier = node["hateMultiplier"].AsFloat,
            usesTwoHandedWeapon = node["usesTwoHandedWeapon"].AsBool
        };
        // Set only when the class names an enemy handler; otherwise enemyHandler keeps its
        // default.
        if (node["enemyHandler"] != null)
        {
            attributes.enemyHandler = (EnemyHandler)System.Enum.Parse(typeof(EnemyHandler), node["enemyHandler"].Value);
        }
        // Each pattern's aoe entries become Vector2 offsets, so x 1 and y 0 give (1, 0); canFlip
        // is passed along with them.
        foreach (JSONClass pattern in node["elementalAttackPatterns"].AsArray)
        {
            var points = new List<Vector2>();
            foreach (JSONClass point in pattern["aoe"].AsArray)
            {
                points.Add(new Vector2(point["x"].AsInt, point["y"].AsInt));
            }
            attributes.elementalAttackPatterns.Add(new ElementalAttackPattern(pattern["canFlip"].AsBool, points));
        }
        return attributes;
    }
}
