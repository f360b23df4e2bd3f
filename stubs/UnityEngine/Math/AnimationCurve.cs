// Stand-in for UnityEngine.AnimationCurve, Keyframe and WrapMode (Unity engine maths; no Unity available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // How a curve or animation goes on before its first key and after its last.
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    // A key of an AnimationCurve: its time, its value, and the slopes arriving at and leaving it.
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // A curve through keys, as Unity evaluates it: cubic Hermite between neighbouring keys using
    // the leaving key's outTangent and the arriving key's inTangent (a step when either is infinite);
    // outside the keys, the pre- and post-wrap modes apply.
    [Serializable]
    public sealed class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // A copy of the keys in time order; setting replaces them all.
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Keys.Count; } }

        // An ease-in and ease-out curve from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        // A flat curve of the value from timeStart to timeEnd.
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(
                new Keyframe(timeStart, value, 0f, 0f),
                new Keyframe(timeEnd, value, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1) return m_Keys[0].value;

            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[count - 1];
            float start = first.time;
            float span = last.time - start;

            if (time < start)
            {
                if (span <= 0f || !Wraps(preWrapMode)) return first.value;
                time = Wrap(preWrapMode, time, start, span);
            }
            else if (time > last.time)
            {
                if (span <= 0f || !Wraps(postWrapMode)) return last.value;
                time = Wrap(postWrapMode, time, start, span);
            }

            int i = 0;
            while (i < count - 2 && time > m_Keys[i + 1].time) i++;
            return Interpolate(m_Keys[i], m_Keys[i + 1], time);
        }

        private static bool Wraps(WrapMode mode)
        {
            return mode == WrapMode.Loop || mode == WrapMode.PingPong;
        }

        private static float Wrap(WrapMode mode, float time, float start, float span)
        {
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            return start + Mathf.PingPong(time - start, span);
        }

        private static float Interpolate(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f || time >= k1.time) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
