// Stand-in for Plugin.DeviceOrientation: the phone stand-in has no sensor, so a lock only
// records the orientation asked for.
using System;
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait
    }

    public interface IDeviceOrientation
    {
        DeviceOrientations CurrentOrientation { get; }
        void LockOrientation(DeviceOrientations orientation);
    }
}

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        static readonly Lazy<IDeviceOrientation> implementation = new Lazy<IDeviceOrientation>(() => new LockedOrientation());

        public static IDeviceOrientation Current => implementation.Value;

        class LockedOrientation : IDeviceOrientation
        {
            public DeviceOrientations CurrentOrientation { get; private set; } = DeviceOrientations.Portrait;

            public void LockOrientation(DeviceOrientations orientation)
            {
                CurrentOrientation = orientation;
            }
        }
    }
}
