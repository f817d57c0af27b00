using System.Collections.Generic;
using UnityEngine;

namespace ToolScripts
{
    /// <summary>
    /// Animates each transform from its startValue to its destValue along animationCurve, after its
    /// own delay. Time runs speedFactor times faster than game time: each transform takes
    /// 1 / speedFactor seconds once its delayOnStart / speedFactor seconds have passed.
    /// </summary>
    public class AnimationScript : MonoBehaviour
    {
        public List<AnimationData> animations = new List<AnimationData>();
        public AnimationCurve animationCurve;
        public LoopType loopType = LoopType.Once;
        public float speedFactor = 1f;
        /// <summary>
        /// Steps in FixedUpdate when true, in Update otherwise.
        /// </summary>
        public bool animatePhysics;
        public bool autoStart = true;

        private bool _playing;
        /// <summary>
        /// Animation time since StartAnimation, already multiplied by speedFactor.
        /// </summary>
        private float _time;

        // Fields are read in Start, not Awake: a component added with AddComponent gets its fields
        // set only after its Awake has run.
        private void Start()
        {
            if (autoStart)
            {
                StartAnimation();
            }
        }

        public void StartAnimation()
        {
            foreach (var data in animations)
            {
                SetValue(data, data.startValue);
            }
            _time = 0f;
            _playing = true;
        }

        public void ResetAnimation()
        {
            _playing = false;
            foreach (var data in animations)
            {
                SetValue(data, data.startValue);
            }
        }

        private void Update()
        {
            if (!animatePhysics)
            {
                Step(Time.deltaTime);
            }
        }

        private void FixedUpdate()
        {
            if (animatePhysics)
            {
                Step(Time.fixedDeltaTime);
            }
        }

        private void Step(float deltaTime)
        {
            if (!_playing)
            {
                return;
            }
            _time += deltaTime * speedFactor;

            var finished = true;
            foreach (var data in animations)
            {
                var t = _time - data.delayOnStart;
                if (t < 0f)
                {
                    finished = false;
                    continue;
                }
                if (t < 1f)
                {
                    finished = false;
                }
                // Unclamped, so a curve that overshoots 1 gives a pop past destValue.
                var value = animationCurve.Evaluate(Mathf.Min(t, 1f));
                SetValue(data, data.startValue + (data.destValue - data.startValue) * value);
            }

            // Once is the only loop type: stop when every transform has reached its end.
            if (finished)
            {
                _playing = false;
            }
        }

        private static void SetValue(AnimationData data, Vector3 value)
        {
            switch (data.animationType)
            {
                case AnimationType.Scale:
                    if (data.localSpace || data.transform.parent == null)
                    {
                        data.transform.localScale = value;
                    }
                    else
                    {
                        // World scale: divide out the parent's scale.
                        var parentScale = data.transform.parent.lossyScale;
                        data.transform.localScale = new Vector3(value.x / parentScale.x, value.y / parentScale.y, value.z / parentScale.z);
                    }
                    break;
            }
        }
    }
}
