/*
 * Global access point for the one IResourceManager. Until RegisterManager runs, the getter logs an
 * error and returns null.
 */
using UnityEngine;

public static class StaticResourceManager
{
    private static bool mResourceManagerRegistered;
    private static IResourceManager mResourceManager;


    public static IResourceManager ResourceManager
    {
        get
        {
            if (!mResourceManagerRegistered)
            {
                Debug.LogError("No resource manager registered. There has to be a GameObject on scene with ResourceManager script");
                return null;
            }
            return mResourceManager;
        }
        private set { mResourceManager = value; }
    }

    public static void RegisterManager(IResourceManager pResourceManager)
    {
        ResourceManager = pResourceManager;
        // The flag is set even for a null manager, so registering null silences the error but the
        // getter still yields null.
        mResourceManagerRegistered = true;
    }
}
