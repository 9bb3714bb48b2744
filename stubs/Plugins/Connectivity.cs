// Stand-in for Plugin.Connectivity: asks the machine whether a network is up and raises
// ConnectivityChanged from the machine's own network-change event.
using System;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<IConnectivity> implementation = new Lazy<IConnectivity>(() => new MachineConnectivity());

        public static IConnectivity Current => implementation.Value;

        class MachineConnectivity : IConnectivity
        {
            public MachineConnectivity()
            {
                NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                    ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
            }

            /// <summary>
            /// Counts any interface that is up and is neither loopback nor tunnel, whereas
            /// Plugin.Connectivity asks the platform's own connectivity service.
            /// </summary>
            public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        }
    }
}
