using System;
using UnityEngine;

namespace ToolScripts
{
    /// <summary>
    /// One animated transform. delayOnStart is in animation time, so it lasts
    /// delayOnStart / speedFactor seconds.
    /// </summary>
    [Serializable]
    public class AnimationData
    {
        public Transform transform;
        public AnimationType animationType;
        public Vector3 startValue;
        public Vector3 destValue;
        public bool localSpace;
        public float delayOnStart;
    }
}
