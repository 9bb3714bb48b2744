// Stand-in for Mono.Android's Android.Content: contexts and intents.
using System;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        static readonly Context application = new Context();

        public Context ApplicationContext => application;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000
    }

    public class Intent
    {
        public Intent()
        {
        }

        /// <summary>
        /// Ignores both arguments; on Android this intent names that class as the component to
        /// start.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
        }

        public ActivityFlags Flags { get; private set; }

        /// <summary>The extras the intent carries; null when it carries none.</summary>
        public Bundle Extras { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
