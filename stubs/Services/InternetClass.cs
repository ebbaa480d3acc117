// Stand-in for the connectivity check (plain; see README).
using UnityEngine;

public static class InternetClass
{
    /// <summary>The device's connectivity, as the host set Application.internetReachability.</summary>
    public static bool hasConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
