/*
 * Maps resource sprites to signed counts and supports arithmetic on whole lists. Counts can go
 * negative through subtraction, and zero counts stay as entries, so IsEmpty checks values rather
 * than entries. The static BaseResources array decides, by position, which sprites the int[]
 * constructor fills, so it must be set before such lists are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Набор ресурсов: картинка ресурса и его количество
    /// </summary>
    [Serializable]
    public class ResourceList : IEnumerable<KeyValuePair<Sprite, int>>
    {
        /// <summary>Базовые ресурсы уровня (еда, железо, дерево, камень)</summary>
        public static Sprite[] BaseResources = new Sprite[0];

        /// <summary>
        /// Each read returns a new list, so changes to one result never affect later calls.
        /// </summary>
        public static ResourceList EmptyResourceList { get { return new ResourceList(); } }

        readonly Dictionary<Sprite, int> resources = new Dictionary<Sprite, int>();

        public ResourceList()
        {
        }

        /// <summary>Количества базовых ресурсов по порядку BaseResources</summary>
        public ResourceList(int[] baseCounts)
        {
            // Entries past the shorter array are ignored. Counts {5, 3} with four base sprites set
            // only the first two.
            for (int i = 0; i < baseCounts.Length && i < BaseResources.Length; i++)
                AddResource(BaseResources[i], baseCounts[i]);
        }

        public int this[Sprite sprite]
        {
            get
            {
                int count;
                // A null or absent sprite reads as 0, which lets AddResource add to a key that
                // does not exist yet.
                return sprite != null && resources.TryGetValue(sprite, out count) ? count : 0;
            }
            set { resources[sprite] = value; }
        }

        /// <summary>
        /// Returns a copy of the keys, so callers may change the list while looping over them.
        /// </summary>
        public IEnumerable<Sprite> Keys { get { return resources.Keys.ToList(); } }

        public static bool IsNeedShow(Sprite sprite)
        {
            return sprite.name.EndsWith("_res");
        }

        public static bool isBase(Sprite sprite)
        {
            return Array.IndexOf(BaseResources, sprite) >= 0;
        }

        public bool ContainsKey(Sprite sprite)
        {
            return resources.ContainsKey(sprite);
        }

        public ResourceList Copy()
        {
            // Copying goes through the * operator, which builds a new dictionary. The sprite
            // objects themselves are shared, not duplicated.
            return this * 1;
        }

        public void AddResource(Sprite sprite, int count)
        {
            // An absent sprite reads as 0, so adding 3 to it stores 3.
            this[sprite] += count;
        }

        public void RemResourceList(ResourceList list)
        {
            // Each count is subtracted, which leaves negatives where this list had less. For
            // example, 2 wood minus 5 wood gives -3 wood.
            foreach (var pair in list)
                AddResource(pair.Key, -pair.Value);
        }

        public void RemovePositiveValues()
        {
            RemoveWhere(count => count > 0);
        }

        public void RemoveNegativeValues()
        {
            RemoveWhere(count => count < 0);
        }

        void RemoveWhere(Func<int, bool> predicate)
        {
            // Matching keys are copied first, because removing entries during enumeration would
            // throw.
            foreach (var key in resources.Keys.Where(k => predicate(resources[k])).ToList())
                resources.Remove(key);
        }

        public bool IsEmpty()
        {
            // Returns true both for an empty list and for a list holding only zeros.
            return resources.Values.All(count => count == 0);
        }

        public static ResourceList operator -(ResourceList a, ResourceList b)
        {
            // Works on a copy of a, so neither operand changes.
            var result = a.Copy();
            result.RemResourceList(b);
            return result;
        }

        public static ResourceList operator *(ResourceList list, int multiplier)
        {
            // Every key is kept, so multiplying by 0 gives the same sprites with counts of 0.
            var result = new ResourceList();
            foreach (var pair in list)
                result[pair.Key] = pair.Value * multiplier;
            return result;
        }

        public static ResourceList operator /(ResourceList list, int divider)
        {
            // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3. A
            // divider of 0 throws DivideByZeroException unless the list is empty.
            var result = new ResourceList();
            foreach (var pair in list)
                result[pair.Key] = pair.Value / divider;
            return result;
        }

        public IEnumerator<KeyValuePair<Sprite, int>> GetEnumerator()
        {
            return resources.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
