// Stand-in for FMODUnity's exceptions (BankLoadException for a bank that cannot load, EventNotFoundException for an unknown event path).
using System;

namespace FMODUnity
{
    public class BankLoadException : Exception
    {
        public BankLoadException(string path, FMOD.RESULT result)
            : base(string.Format("FMOD Studio could not load bank '{0}' : {1}", path, result))
        {
        }
    }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path)
            : base("FMOD Studio event not found '" + path + "'")
        {
        }
    }
}
