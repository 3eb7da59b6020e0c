using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// A list whose items are cloned from a template and drawn by the caller. Reset hides every
    /// item; Refresh shows the item at an index, making it when needed, and draws it.
    /// </summary>
    public class ItemList : MonoBehaviour
    {
        /// <summary>
        /// The object each item is cloned from.
        /// </summary>
        public GameObject ItemTemplate;

        private readonly List<GameObject> _items = new List<GameObject>();

        /// <summary>
        /// How many items were refreshed since the last Reset.
        /// </summary>
        public int Count { get; private set; }

        public void Reset()
        {
            foreach (var item in _items)
            {
                item.SetActive(false);
            }
            Count = 0;
        }

        /// <summary>
        /// Draws data into the item at index; the item is shown unless active is false.
        /// </summary>
        public void Refresh<T>(int index, T data, Action<T, GameObject> draw, bool active = true)
        {
            while (_items.Count <= index)
            {
                var item = Instantiate(ItemTemplate);
                item.name = ItemTemplate.name + _items.Count;
                item.transform.SetParent(transform, false);
                _items.Add(item);
            }
            var target = _items[index];
            target.SetActive(active);
            Count = Math.Max(Count, index + 1);
            draw(data, target);
        }
    }
}
