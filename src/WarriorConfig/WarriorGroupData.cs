/*
 * Plain serializable value type holding a toggle, two strings and two integers as public fields.
 */
using UnityEngine;
using System;

namespace WarriorConfig
{
    [Serializable]
    public struct WarriorGroupData
    {
        public bool groupToggled;
        public string warriorName;
        public int classIndex;
        public int levelCap;
        public string buffDrop;
    }
}
