// Stand-in for FMOD's core API types the game touches (results, vectors, channel group, DSP metering); nothing is heard.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30,
        ERR_INVALID_PARAM = 31,
        ERR_EVENT_NOTFOUND = 74,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }

    /// <summary>A UTF-8 string in native memory, as FMOD hands it to callbacks.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StringWrapper
    {
        IntPtr nativeUtf8Ptr;

        public StringWrapper(IntPtr ptr)
        {
            nativeUtf8Ptr = ptr;
        }

        public static implicit operator string(StringWrapper fstring)
        {
            return Marshal.PtrToStringUTF8(fstring.nativeUtf8Ptr);
        }
    }

    /// <summary>The mixer group an event instance plays through; its DSPs keep their metering switches.</summary>
    public struct ChannelGroup
    {
        internal Dictionary<int, DspState> dsps;

        public RESULT getDSP(int index, out DSP dsp)
        {
            dsp = default(DSP);
            if (dsps == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (!dsps.TryGetValue(index, out DspState state))
            {
                dsps[index] = state = new DspState();
            }
            dsp.state = state;
            return RESULT.OK;
        }
    }

    internal sealed class DspState { }

    public struct DSP
    {
        internal DspState state;

        public RESULT setMeteringEnabled(bool inputEnabled, bool outputEnabled)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return RESULT.OK;
        }

        /// <summary>Nothing is heard, so every level reads silence.</summary>
        public RESULT getMeteringInfo(IntPtr inputInfo, out DSP_METERING_INFO outputInfo)
        {
            outputInfo = new DSP_METERING_INFO { peaklevel = new float[32] };
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    public struct DSP_METERING_INFO
    {
        public float[] peaklevel;
    }
}
