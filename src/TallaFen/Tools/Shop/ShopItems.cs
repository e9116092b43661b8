using System.Collections.Generic;
using System;
using UnityEngine;

namespace TallaFen.Tools.Shop
{
    public class ShopItems : MonoBehaviour
    {
        /// <summary>
        /// Filled on the first GetItems call that finishes and reused afterwards, so children added
        /// or removed later are not picked up.
        /// </summary>
        private List<IShopItem> items;

        public IEnumerable<IShopItem> GetItems()
        {
            if (items != null)
                return items;

            items = new List<IShopItem>();
            var childCount = transform.childCount;

            List<string> names = new List<string>(childCount);
            for (int i = 0; i < childCount; i++)
            {
                var comp = transform.GetChild(i).GetComponent<IShopItem>();
                // Children without an IShopItem component are skipped.
                if (comp == null) continue;

                // Names come from the child GameObject names, so two children with the same name
                // stop the whole scan with an exception.
                if (names.Contains(comp.Name)) { items = null; throw new Exception("duplicate item name:" + comp.Name); }
                items.Add(comp);
                names.Add(comp.Name);
            }
            return items;
        }
    }
}
