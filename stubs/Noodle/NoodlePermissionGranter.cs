// Stand-in for the publisher's Android permission granter (the SDK is not available here).
public static class NoodlePermissionGranter
{
    public enum NoodleAndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }

    public static void GrantPermission(NoodleAndroidPermission permission)
    {
    }
}
