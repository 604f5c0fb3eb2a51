// Stand-in for the InternetReachabilityVerifier plugin: verified when the machine has a network up.
using System.Net.NetworkInformation;

public class InternetReachabilityVerifier
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

    public static InternetReachabilityVerifier Instance { get; } = new InternetReachabilityVerifier();

    public Status status { get { return NetworkInterface.GetIsNetworkAvailable() ? Status.NetVerified : Status.Offline; } }
}
