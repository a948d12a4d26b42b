/*
 * Pools copies of one prefab so inactive ones are reused before new ones are instantiated. The
 * constructor seeds the list and can pre-create hidden copies, and CreateObject places and
 * activates the first idle entry or, if none is idle and the cap allows, adds a new copy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MisaVan
{
    public class PoolObject
    {
        private GameObject PrefabObject;

        private List<GameObject> listObjects;

        private int maxObjects;

        public PoolObject(GameObject prefabObject, int initFirstTimeLoad = -1, int maxObjects = -1)
        {
            PrefabObject = prefabObject;
            listObjects = new List<GameObject>();
            // The prefab itself is the first entry, so it counts toward maxObjects and is handed
            // out whenever it is inactive.
            listObjects.Add(prefabObject);
            // Zero or below means no cap.
            this.maxObjects = maxObjects;
            if (initFirstTimeLoad > 0)
            {
                InitObjectsWhenLoad(initFirstTimeLoad);
            }
        }

        public List<GameObject> ListObject { get => listObjects; set => listObjects = value; }

        public int MaxObject { get => maxObjects; set => maxObjects = value; }

        public void InitObjectsWhenLoad(int number)
        {
            for (int k = 0; k < number; k++)
            {
                var go = GameObject.Instantiate(PrefabObject);
                go.SetActive(false);
                listObjects.Add(go);
            }
        }

        public GameObject CreateObject(Vector3 localPosition = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (PrefabObject == null)
            {
                return null;
            }

            foreach (GameObject go in listObjects)
            {
                // A destroyed entry is passed over, so later idle entries are still reused.
                if (go == null)
                {
                    continue;
                }

                if (!go.activeSelf)
                {
                    // Reused entries get localPosition, while new copies below receive it as a
                    // world position through Instantiate.
                    go.transform.localPosition = localPosition;
                    go.transform.rotation = rotation;
                    go.SetActive(true);
                    return go;
                }
            }

            // Example: with maxObjects 5 and five active entries, prefab included, null is
            // returned.
            if (maxObjects > 0 && listObjects.Count >= maxObjects)
            {
                return null;
            }

            GameObject newGo = GameObject.Instantiate(PrefabObject, localPosition, rotation);
            newGo.SetActive(true);
            listObjects.Add(newGo);
            return newGo;
        }
    }
}
