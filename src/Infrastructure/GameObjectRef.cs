using System.Collections.Generic;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// Looks up the named parts of a screen or prefab: the indexer gives the descendant of that
    /// name, inactive ones included, nearest levels first.
    /// </summary>
    public class GameObjectRef : MonoBehaviour
    {
        /// <summary>
        /// The descendant with that name, or null when there is none.
        /// </summary>
        public GameObject this[string objectName]
        {
            get
            {
                var queue = new Queue<Transform>();
                queue.Enqueue(transform);
                while (queue.Count > 0)
                {
                    var current = queue.Dequeue();
                    for (var i = 0; i < current.childCount; i++)
                    {
                        var child = current.GetChild(i);
                        if (child.name == objectName)
                        {
                            return child.gameObject;
                        }
                        queue.Enqueue(child);
                    }
                }
                return null;
            }
        }
    }
}
