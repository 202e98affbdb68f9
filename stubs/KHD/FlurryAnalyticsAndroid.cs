// Stand-in for the KHD Flurry Analytics plugin's Android payment log (the SDK is not available here).
using System.Collections.Generic;

namespace KHD
{
    public static class FlurryAnalyticsAndroid
    {
        public class Payment
        {
            public string productName;
            public string productId;
            public int quantity;
            public double price;
            public string currency;
        }

        public static readonly List<Payment> payments = new List<Payment>();

        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, string> parameters)
        {
            payments.Add(new Payment { productName = productName, productId = productId, quantity = quantity, price = price, currency = currency });
        }
    }
}
