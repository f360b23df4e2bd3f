// Stand-in for FMODUnity's RuntimeManager (FMOD audio engine: plain stand-in, nothing is heard): banks load by name and are recorded, buses keep their state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        // Loaded banks by the name they were loaded with, with how many loads are outstanding (as FMOD counts them).
        // The state is kept in plain (not readonly) statics, so that a new launch of the program starts without it.
        private static Dictionary<string, int> loadedBanks = new Dictionary<string, int>();
        private static Dictionary<string, FMOD.Studio.BusState> buses = new Dictionary<string, FMOD.Studio.BusState>();

        public static FMOD.Studio.System StudioSystem
        {
            get { return default(FMOD.Studio.System); }
        }

        /// <summary>Names of the banks loaded now.</summary>
        public static IReadOnlyCollection<string> LoadedBanks
        {
            get { return loadedBanks.Keys; }
        }

        /// <summary>Every event instance created so far, in order (a destroyed one reports isValid() false).</summary>
        public static IReadOnlyList<FMOD.Studio.EventInstance> CreatedInstances
        {
            get { return FMOD.Studio.Registry.Created; }
        }

        /// <summary>Loads a bank by name; loading one that is loaded adds a reference, as FMOD does.</summary>
        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            loadedBanks.TryGetValue(bankName, out int count);
            loadedBanks[bankName] = count + 1;
        }

        /// <summary>Drops one reference; the bank is unloaded when none is left.</summary>
        public static void UnloadBank(string bankName)
        {
            if (loadedBanks.TryGetValue(bankName, out int count))
            {
                if (count > 1)
                {
                    loadedBanks[bankName] = count - 1;
                }
                else
                {
                    loadedBanks.Remove(bankName);
                }
            }
        }

        public static bool HasBankLoaded(string loadedBank)
        {
            return loadedBanks.ContainsKey(loadedBank);
        }

        /// <summary>Loads complete at once here, so there is nothing to wait for.</summary>
        public static void WaitForAllLoads()
        {
        }

        /// <summary>The bus at a path; the same path gives the same bus.</summary>
        public static FMOD.Studio.Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out FMOD.Studio.BusState state))
            {
                buses[path] = state = new FMOD.Studio.BusState();
            }
            return new FMOD.Studio.Bus { state = state };
        }

        /// <summary>Declares the parameters an event has, in order, as its bank would hold them: the event's new
        /// instances start with them at 0, so they can be found by index and read by name.</summary>
        public static void DeclareParameters(string path, params string[] parameters)
        {
            FMOD.Studio.Registry.Declare(path, parameters);
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            FMOD.Studio.EventDescription description;
            if (StudioSystem.getEvent(path, out description) != FMOD.RESULT.OK)
            {
                throw new EventNotFoundException(path);
            }
            FMOD.Studio.EventInstance instance;
            description.createInstance(out instance);
            return instance;
        }

        /// <summary>Nothing is heard, so a one-shot leaves nothing behind.</summary>
        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
        }
    }
}
