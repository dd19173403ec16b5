/*
 * A Unity component that holds the serialized warrior classes, the warrior group data and a
 * Factors struct of stat tuning numbers. Factors lists its numbers in the same order as the
 * StatFactors constructor parameters. GetClassNames returns the class ids in list order, keeps
 * duplicates, and returns an empty array when no classes are set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace WarriorConfig {
    [Serializable]
    public struct Factors {
        public bool groupToggled;
        public int health; 
        public int manaLevel2; 
        public int manaLevel3; 
        public int physicalDamage; 
        public int elementalDamage; 
        public float critical; 
        public float counter;
        public float block; 
        public float blockAmount;
        public float criticalMultiplier;
        /// <summary>
        /// The flag only sets groupToggled; every other field gets the same default either way. A
        /// struct built without this constructor would leave all the numbers at zero.
        /// </summary>
        public Factors(bool toggled) {
            this.groupToggled = toggled;
            health = 100;
            manaLevel2 = 30;
            manaLevel3 = 50;
            physicalDamage = 20;
            elementalDamage = 20;
            critical = 0.01f;
            counter = 0.005f;
            block = 0.015f;
            blockAmount = 0.4f;
            criticalMultiplier = 2;
        }
    }

    public class WarriorConfig : MonoBehaviour {
        public List<WarriorClassData> warriorClasses = new List<WarriorClassData>();
        public List<WarriorGroupData> warriorData = new List<WarriorGroupData>();
        public Factors factors = new Factors(false);

        public string[] GetClassNames() {
            var classNames = new List<string>();

            foreach (var warriorClass in warriorClasses) {
                classNames.Add(warriorClass.id);
            }

            return classNames.ToArray();
        }
    }
}
