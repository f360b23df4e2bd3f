// Stand-in for AOT.MonoPInvokeCallbackAttribute (marks a static method that native code calls back under AOT builds; a plain attribute here).
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
