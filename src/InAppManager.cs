/// <summary>
/// Holds the in-app Product description; AnalyticsManager logs a bought product.
/// </summary>
public class InAppManager
{
    [System.Serializable]
    public class Product
    {
        public string universalId;
        public string androidId;
        // In USD.
        public float defaultPrice;
    }
}
