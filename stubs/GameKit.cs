// Stand-in for GameKit.Dependencies.Utilities, FishNet's helper library: the Transform helpers that the scripts call.
using UnityEngine;

namespace GameKit.Dependencies.Utilities
{
    public static class Transforms
    {
        public static Vector3 GetPosition(this Transform transform, bool localSpace) => localSpace ? transform.localPosition : transform.position;

        public static Quaternion GetRotation(this Transform transform, bool localSpace) => localSpace ? transform.localRotation : transform.rotation;

        public static void SetScale(this Transform transform, Vector3 scale) => transform.localScale = scale;

        public static void SetRotation(this Transform transform, bool localSpace, Quaternion rotation)
        {
            if (localSpace) transform.localRotation = rotation;
            else transform.rotation = rotation;
        }
    }
}
