/*
 * Sets the shared instance and turns debug mode on only in development builds; other builds force
 * both debug mode and disableInApps off.
 */
using UnityEngine;
using BeldaRia;

public class DebugManager : Manager
{
    public static DebugManager Instance { get; private set; }
    public bool disableInApps;
    [HideInInspector]
    public bool enableDebugMode;
    public override void Initialize()
    {
        DebugManager.Instance = this;
        
        if (Debug.isDebugBuild)
        {
            this.enableDebugMode = true;

        }
        else
        {
            this.enableDebugMode = false;
            this.disableInApps = false;
        }
    }   

}
