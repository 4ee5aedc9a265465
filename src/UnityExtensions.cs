using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Provides utility methods to extend certain Unity functions.
    /// </summary>
    public static class UnityExtensions
    {
        // Methods

        public static T GetComponentWithInterface<T>(this Transform transform)
            where T : class
        {
            // Enumerate through the transform's components...
            foreach (MonoBehaviour component in transform.GetComponents<MonoBehaviour>())
            {
                // ...and return the first component that is of the requested type.
                T item = component as T;
                // Only MonoBehaviour components are checked, in component order, and the first
                // match wins.
                if (item != null)
                {
                    return item;
                }
            }

            // Returns null when no component matches.
            return null;
        }

        public static T GetComponentWithInterface<T>(this GameObject go)
            where T : class
        {
            return GetComponentWithInterface<T>(go.transform);
        }

        public static void SetParentKeepLocalTransform(this Transform transform, Transform parent)
        {
            Vector3 pos = transform.localPosition;
            Quaternion rot = transform.localRotation;
            Vector3 scale = transform.localScale;

            transform.parent = parent;
            transform.localPosition = pos;
            transform.localRotation = rot;
            transform.localScale = scale;
        }
    }
}
