// Stand-in for the publisher's Android permission granter (the SDK is not available here).
using System;
using System.Collections.Generic;

public static class NoodlePermissionGranter
{
    public enum NoodleAndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }

    public static readonly List<NoodleAndroidPermission> granted = new List<NoodleAndroidPermission>();

    public static void GrantPermission(NoodleAndroidPermission permission, Action<bool> callback = null)
    {
        if (!granted.Contains(permission))
        {
            granted.Add(permission);
        }
        if (callback != null)
        {
            callback(true);
        }
    }
}
