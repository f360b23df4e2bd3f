// Stand-in for Rewired.Dev.ActionIdFieldInfoAttribute (Rewired input library: the attribute on the exported action id constants).
using System;

namespace Rewired.Dev
{
    /// <summary>Category and display name of an exported action id; ReInput reads the names from it to find actions by name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }
}
