/*
 * Serves pooled copies through the static Create, which keeps one pool per prefab object; a pool
 * instantiates only when none of its copies is inactive, and a caller frees a copy by deactivating
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Common
{
    // Copies of a prefab; an inactive one is used again. No parents nor layers here.
    public class JERecyclePool
    {
        /// <summary>
        /// Keyed by the prefab object itself, so each new scene's prefab gets a pool of its own.
        /// </summary>
        private static Dictionary<GameObject, JERecyclePool> pools = new Dictionary<GameObject, JERecyclePool>();
        private GameObject prefab;
        private List<GameObject> copies = new List<GameObject>();

        public static JERecyclePool CreateRecyclePool(GameObject prefab, bool keep)
        {
            return new JERecyclePool { prefab = prefab };
        }

        public GameObject Create(Vector3 position, Quaternion rotation, int layer)
        {
            GameObject copy = copies.Find(c => !c.activeSelf);
            if (copy == null)
            {
                copy = Object.Instantiate(prefab, position, rotation);
                copies.Add(copy);
            }
            // The pose is set before SetActive so that OnEnable sees it; a reused copy keeps all
            // of its other state.
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
            return copy;
        }

        public static GameObject Create(Transform parent, GameObject prefab, Vector3 position, Quaternion rotation, int layer, bool keep)
        {
            if (!pools.ContainsKey(prefab))
            {
                pools[prefab] = CreateRecyclePool(prefab, keep);
            }
            return pools[prefab].Create(position, rotation, layer);
        }
    }
}
