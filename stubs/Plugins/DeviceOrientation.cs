// Stand-in for Plugin.DeviceOrientation: the phone stand-in has no sensor and no rotation, so a
// lock has nothing to do.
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
            public void LockOrientation(DeviceOrientations orientation)
            {
            }
        }
    }
}
