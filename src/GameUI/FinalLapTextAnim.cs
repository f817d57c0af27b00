/*
 * Builds a one-shot scale animation that grows each letter from zero to full size with staggered
 * delays, then clears it after a hold time. Awake adds an AnimationScript component and fills in
 * its data. StartAnimation plays it and schedules ResetAnimation on BasicCoroutineHandler.
 */
using System.Collections.Generic;
using ToolScripts;
using UnityEngine;

namespace GameUI
{
    public class FinalLapTextAnim : MonoBehaviour
    {
        private AnimationScript _animationScript;

        public List<Transform> letters;
        
        public AnimationCurve animationCurve;
        
        public float animationSpeed = 5f;
        
        public float waitForSecondsToRemoveText = 2f;

        private void Awake()
        {
            _animationScript = gameObject.AddComponent<AnimationScript>();
            _animationScript.animationCurve = animationCurve;
            _animationScript.loopType = LoopType.Once;
            _animationScript.speedFactor = animationSpeed;
            _animationScript.animatePhysics = false;
            // With autoStart off, the letters only animate when StartAnimation is called, not as
            // soon as the component starts.
            _animationScript.autoStart = false;

            var animations = new List<AnimationData>();
            for (var i = 0; i < letters.Count; i++)
            {
                var data = new AnimationData
                {
                    transform = letters[i],
                    animationType = AnimationType.Scale,
                    startValue = Vector3.zero,
                    destValue = Vector3.one,
                    localSpace = true,
                    delayOnStart = i * 0.5f + 0.2f
                };
                
                animations.Add(data);
            }

            _animationScript.animations = animations;
        }

        public void StartAnimation()
        {
            // Unity's Object bool check skips the call if the component was never added or has
            // been destroyed.
            if (_animationScript)
            {
                _animationScript.StartAnimation();
            }
            
            // The wait is the stagger span divided by animationSpeed, plus the hold time. With 5
            // letters, speed 5 and a 2 s hold: (5*0.5+0.2)/5+2 = 2.54 s.
            BasicCoroutineHandler.Instance.WaitForSeconds((letters.Count * 0.5f + 0.2f) / animationSpeed + waitForSecondsToRemoveText,ResetAnimation);
        }

        public void ResetAnimation()
        {
            if (_animationScript)
            {
                _animationScript.ResetAnimation();
            }
        }
    }
}
