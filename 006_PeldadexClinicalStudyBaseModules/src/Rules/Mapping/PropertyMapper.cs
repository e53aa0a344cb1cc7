/*
 * Holds an ordered list of paired property specifiers, one for each of two types. Callers add
 * pairs through Entries, then run one action over every pair with ForEach, which passes the left
 * and right specifiers together.
 */
using System;
using System.Collections.Generic;

namespace Peldadex.ClinicalStudy.Base.Modules.Rules.Mapping
{
    public class PropertyMapper<O1, O2>
    {
        private List<MapEntry<O1, O2>> entries;

        public PropertyMapper()
        {
            Entries = new List<MapEntry<O1, O2>>();
        }

        public List<MapEntry<O1, O2>> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        /// <summary>
        /// Pairs are visited in list order, and an empty list invokes nothing.
        /// </summary>
        public void ForEach(Action<PropertySpecifier<O1>, PropertySpecifier<O2>> action)
        {
            foreach (var map in Entries)
            {
                action.Invoke(map.Left, map.Right);
            }
        }
    }
}
