// Stand-in for the Mono.Android types that the Android head uses. No Android runs here:
// the Phone in this folder creates the activity and calls OnCreate as a phone would.
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        internal void Create(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // A phone fixes up library resource ids here; the stand-in has no libraries to fix.
        public static void UpdateIdValues()
        {
        }
    }
}
