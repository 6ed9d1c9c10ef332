/*
 * Reports whether the device has any network route, not whether a server answers.
 */
using UnityEngine;

public class NetworkUtils
{
    public static bool hasInternetConnection {
        get {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
