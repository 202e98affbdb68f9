/// <summary>
/// In-app purchases; a bought product is logged by AnalyticsManager.
/// </summary>
public class InAppManager : Manager
{
    [System.Serializable]
    public class Product
    {
        public string universalId;
        public string androidId;
        // In USD.
        public float defaultPrice;
    }

    public static InAppManager Instance { get; private set; }

    public override void Initialize()
    {
        Instance = this;
    }
}
