// Stand-in for the Fox (ad-tracking) SDK's FoxPlugin: records the calls and sends nothing.
using System.Collections.Generic;

public static class FoxPlugin
{
    public static int StartSessionCount { get; private set; }
    public static bool InstallSent { get; private set; }
    public static readonly List<string> Events = new List<string>();

    public static void sendStartSession()
    {
        StartSessionCount++;
    }

    public static void sendInstall()
    {
        InstallSent = true;
    }

    public static void sendEvent(string eventName, string label, int value)
    {
        Events.Add(eventName + ":" + label + ":" + value);
    }

    public static void sendPurchase(string orderId, string sku, string itemName, int price)
    {
        Events.Add("purchase:" + orderId + ":" + sku + ":" + itemName + ":" + price);
    }
}
