/*
 * Formats a price with a currency marker in rich-text size tags, looking up the code in an
 * inspector-filled list; symbols marked ahead go before the price and others after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurrencyHelper : MonoBehaviour
{
    [System.Serializable]
    public class Currency
    {
        public string code;
        public string symbol;
        public bool ahead;
    }

    public List<Currency> currencies;

    public string GetLocalizedPrice(string code, string price)
    {
        // Used when the code is not listed: the price followed by the raw code in smaller text.
        string localizedPrice = price + " <size=-20>" + code;

        for (int i = 0; i < currencies.Count; i++)
        {
            if (code == currencies[i].code)
            {
                if (currencies[i].ahead)
                {
                    localizedPrice = "<size=-20>" + currencies[i].symbol + "</size>" + price;
                }
                else
                {
                    localizedPrice = price + " <size=-20>" + currencies[i].symbol;
                }

                // The first match wins, so duplicate codes later in the list are ignored.
                break;
            }
        }

        return localizedPrice;
    }

    /// <summary>
    /// Editor menu helper that marks only the $, £, € and ฿ symbols as ahead and clears the flag on
    /// all others.
    /// </summary>
    [ContextMenu("Set Ahead")]
    public void SetAhead()
    {
        for (int i = 0; i < currencies.Count; i++)
        {
            if (currencies[i].symbol == "$" || currencies[i].symbol == "£" || currencies[i].symbol == "€" || currencies[i].symbol == "฿")
            {
                currencies[i].ahead = true;
            }
            else
            {
                currencies[i].ahead = false;
            }
        }
    }
}
