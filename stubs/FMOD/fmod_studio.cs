// Stand-in for FMOD Studio's API (System, EventDescription, EventInstance, ParameterInstance, Bus and their enums): handles share state kept in a registry; nothing is heard.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING = 0,
        STOPPED = 2,
        STARTING = 3,
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        TIMELINE_MARKER = 0x00000800,
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, EventInstance eventInstance, IntPtr parameters);

    [StructLayout(LayoutKind.Sequential)]
    public struct TIMELINE_MARKER_PROPERTIES
    {
        public StringWrapper name;
        public int position;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public int index;
    }

    /// <summary>The Studio system: finds events by path. Commands run at once, so flush and update have nothing to do.</summary>
    public struct System
    {
        public RESULT getEvent(string path, out EventDescription _event)
        {
            _event = default(EventDescription);
            if (string.IsNullOrEmpty(path))
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }
            _event.path = path;
            return RESULT.OK;
        }

        public RESULT flushCommands()
        {
            return RESULT.OK;
        }

        public RESULT update()
        {
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        internal string path;

        public RESULT createInstance(out EventInstance instance)
        {
            instance = default(EventInstance);
            if (path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            instance = Registry.Create(path);
            return RESULT.OK;
        }

        public RESULT getPath(out string path)
        {
            path = this.path;
            return this.path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>No bank content is read, so an event has no known length: 0 ms.</summary>
        public RESULT getLength(out int length)
        {
            length = 0;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }

    internal sealed class EventState
    {
        public readonly string path;
        public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
        public bool paused;
        public bool released;
        public float volume = 1f;
        public float pitch = 1f;
        public int timelinePosition;
        public ATTRIBUTES_3D attributes;
        public readonly List<string> parameterNames = new List<string>();
        public readonly List<float> parameterValues = new List<float>();
        public EVENT_CALLBACK callback;
        public readonly Dictionary<int, DspState> dsps = new Dictionary<int, DspState>();

        public EventState(string path)
        {
            this.path = path;
        }

        public int FindOrAddParameter(string name)
        {
            int index = parameterNames.IndexOf(name);
            if (index < 0)
            {
                index = parameterNames.Count;
                parameterNames.Add(name);
                parameterValues.Add(0f);
            }
            return index;
        }
    }

    /// <summary>Live event instances by handle. A released instance is destroyed once it is stopped, as in FMOD.</summary>
    internal static class Registry
    {
        // Plain (not readonly) statics, so that a new launch of the program starts without them.
        private static Dictionary<IntPtr, EventState> instances = new Dictionary<IntPtr, EventState>();
        private static Dictionary<string, string[]> declaredParameters = new Dictionary<string, string[]>();
        private static long lastHandle;

        public static List<EventInstance> Created = new List<EventInstance>();

        public static EventInstance Create(string path)
        {
            var instance = new EventInstance { handle = new IntPtr(++lastHandle) };
            var state = new EventState(path);
            if (declaredParameters.TryGetValue(path, out string[] names))
            {
                foreach (string name in names)
                {
                    state.FindOrAddParameter(name);
                }
            }
            instances[instance.handle] = state;
            Created.Add(instance);
            return instance;
        }

        /// <summary>The parameters an event has in its bank, in order; its new instances start with them at 0.</summary>
        public static void Declare(string path, string[] parameters)
        {
            declaredParameters[path] = parameters;
        }

        public static EventState Get(IntPtr handle)
        {
            instances.TryGetValue(handle, out EventState state);
            return state;
        }

        public static void DestroyIfDone(IntPtr handle, EventState state)
        {
            if (state.released && state.playbackState == PLAYBACK_STATE.STOPPED)
            {
                instances.Remove(handle);
            }
        }
    }

    public struct EventInstance
    {
        internal IntPtr handle;

        public bool isValid()
        {
            return Registry.Get(handle) != null;
        }

        /// <summary>Applies a change to the instance's state; a dead or default handle answers ERR_INVALID_HANDLE.</summary>
        private RESULT Change(Action<EventState> change)
        {
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            change(s);
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = default(EventDescription);
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            description.path = s.path;
            return RESULT.OK;
        }

        /// <summary>Starts (or restarts) playback: the instance reports PLAYING until it is stopped.</summary>
        public RESULT start() => Change(s => s.playbackState = PLAYBACK_STATE.PLAYING);

        /// <summary>Stops at once (a fade-out takes no time when nothing is heard); a released instance is then destroyed.</summary>
        public RESULT stop(STOP_MODE mode)
        {
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            s.playbackState = PLAYBACK_STATE.STOPPED;
            Registry.DestroyIfDone(handle, s);
            return RESULT.OK;
        }

        /// <summary>Marks the instance for destruction: at once if it is stopped, otherwise when it stops.</summary>
        public RESULT release()
        {
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            s.released = true;
            Registry.DestroyIfDone(handle, s);
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            EventState s = Registry.Get(handle);
            state = s == null ? PLAYBACK_STATE.STOPPED : s.playbackState;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused) => Change(s => s.paused = paused);

        public RESULT getPaused(out bool paused)
        {
            EventState s = Registry.Get(handle);
            paused = s != null && s.paused;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume) => Change(s => s.volume = volume);

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            EventState s = Registry.Get(handle);
            volume = finalvolume = s == null ? 0f : s.volume;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPitch(float pitch) => Change(s => s.pitch = pitch);

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Change(s => s.attributes = attributes);

        public RESULT setTimelinePosition(int position) => Change(s => s.timelinePosition = position);

        public RESULT getTimelinePosition(out int position)
        {
            EventState s = Registry.Get(handle);
            position = s == null ? 0 : s.timelinePosition;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>Sustain points are not modelled; the cue is accepted.</summary>
        public RESULT triggerCue()
        {
            return Registry.Get(handle) == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>Stores the callback (a null callback removes it); no timeline plays here, so it is not called.</summary>
        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask) => Change(s => s.callback = callback);

        public RESULT getChannelGroup(out ChannelGroup group)
        {
            EventState s = Registry.Get(handle);
            group = new ChannelGroup { dsps = s?.dsps };
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // Parameters: no bank is read, so an instance starts with the parameters declared for its event
        // (RuntimeManager.DeclareParameters, as the bank lays them out) and adds those it is then given, in the order
        // they were first named or indexed.

        public RESULT setParameterValue(string name, float value) => Change(s => s.parameterValues[s.FindOrAddParameter(name)] = value);

        /// <summary>Sets the parameter at an index; an index not yet known adds unnamed parameters up to it.</summary>
        public RESULT setParameterValueByIndex(int index, float value)
        {
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (index < 0)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            while (s.parameterNames.Count <= index)
            {
                s.parameterNames.Add(string.Empty);
                s.parameterValues.Add(0f);
            }
            s.parameterValues[index] = value;
            return RESULT.OK;
        }

        public RESULT getParameterValueByIndex(int index, out float value, out float finalvalue)
        {
            value = finalvalue = 0f;
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (index < 0 || index >= s.parameterValues.Count)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            value = finalvalue = s.parameterValues[index];
            return RESULT.OK;
        }

        public RESULT getParameterCount(out int count)
        {
            EventState s = Registry.Get(handle);
            count = s == null ? 0 : s.parameterValues.Count;
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>Gives the named parameter, adding it (at 0) if the instance has not had it yet.</summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = default(ParameterInstance);
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            instance = new ParameterInstance { eventHandle = handle, index = s.FindOrAddParameter(name) };
            return RESULT.OK;
        }

        public RESULT getParameterByIndex(int index, out ParameterInstance instance)
        {
            instance = default(ParameterInstance);
            EventState s = Registry.Get(handle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (index < 0 || index >= s.parameterValues.Count)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            instance = new ParameterInstance { eventHandle = handle, index = index };
            return RESULT.OK;
        }
    }

    /// <summary>One parameter of an event instance, by index; it stops working when the instance is destroyed.</summary>
    public struct ParameterInstance
    {
        internal IntPtr eventHandle;
        internal int index;

        public RESULT getDescription(out PARAMETER_DESCRIPTION description)
        {
            description = default(PARAMETER_DESCRIPTION);
            EventState s = Registry.Get(eventHandle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            description.name = s.parameterNames[index];
            description.index = index;
            return RESULT.OK;
        }

        public RESULT getValue(out float value)
        {
            EventState s = Registry.Get(eventHandle);
            value = s == null ? 0f : s.parameterValues[index];
            return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setValue(float value)
        {
            EventState s = Registry.Get(eventHandle);
            if (s == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            s.parameterValues[index] = value;
            return RESULT.OK;
        }
    }

    internal sealed class BusState
    {
        public float volume = 1f;
        public bool paused;
        public bool mute;
    }

    /// <summary>A mixer bus: keeps its volume, paused and mute.</summary>
    public struct Bus
    {
        internal BusState state;

        public RESULT setVolume(float volume)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.paused = paused;
            return RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.mute = mute;
            return RESULT.OK;
        }

    }
}
