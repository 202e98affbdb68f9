// Stand-in for Unity's LayerMask with this project's layer names (the engine is not available here).
namespace UnityEngine
{
    /// <summary>
    /// Resolves layer names from a fixed table whose unnamed slots stay null and never match;
    /// GetMask sets one bit per known name and skips unknown ones.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] layerNames = BuildNames();

        private static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Share";
            names[9] = "Popup";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; i++)
            {
                if (layerNames[i] != null && layerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
