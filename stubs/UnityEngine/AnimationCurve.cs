// A plain stand-in of the engine's Keyframe and AnimationCurve, written for this project; it is not the engine.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Always sorted by time.
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = (Keyframe[])value.Clone();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => _keys.Length;

        public Keyframe this[int index] => _keys[index];

        // Adds a key with tangents following its neighbours; returns its index, or -1 when a key
        // already sits at that time.
        public int AddKey(float time, float value)
        {
            int index = 0;
            while (index < _keys.Length && _keys[index].time < time)
            {
                index++;
            }
            if (index < _keys.Length && _keys[index].time == time)
            {
                return -1;
            }
            float tangent = 0f;
            bool hasPrev = index > 0;
            bool hasNext = index < _keys.Length;
            if (hasPrev && hasNext)
            {
                tangent = (_keys[index].value - _keys[index - 1].value) / (_keys[index].time - _keys[index - 1].time);
            }
            else if (hasPrev)
            {
                tangent = (value - _keys[index - 1].value) / (time - _keys[index - 1].time);
            }
            else if (hasNext)
            {
                tangent = (_keys[index].value - value) / (_keys[index].time - time);
            }
            var list = new Keyframe[_keys.Length + 1];
            Array.Copy(_keys, 0, list, 0, index);
            list[index] = new Keyframe(time, value, tangent, tangent);
            Array.Copy(_keys, index, list, index + 1, _keys.Length - index);
            _keys = list;
            return index;
        }

        // Cubic Hermite between neighbouring keys; outside the keys the end values hold.
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            Keyframe last = _keys[_keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (_keys[i + 1].time <= time)
            {
                i++;
            }
            Keyframe k0 = _keys[i];
            Keyframe k1 = _keys[i + 1];
            // An infinite tangent makes the segment a step that holds the left value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }
    }
}
