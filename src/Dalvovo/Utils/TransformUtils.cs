using UnityEngine;

namespace Dalvovo.Utils
{
    public static class TransformUtils
    {
        /// <summary>
        /// Puts child under parent with no offset: it takes on exactly the parent's pose and scale.
        /// </summary>
        public static void SetParentAndResetTransform(this Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
    }
}
