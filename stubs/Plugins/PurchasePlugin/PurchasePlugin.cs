// Stand-in for the native in-app purchase bridge (PurchasePlugin): a store that answers on the next frame by calling the owner's On... methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The store answers unpaid (the purchase is canceled, response -1005) unless TestPaid is set;
/// then it answers with a receipt, which stays unconsumed (and is listed by UnpaidList) until
/// Consume. Answers go to the public string methods of the components on the owner object, one
/// frame later, as the native side's messages do.
/// </summary>
public class PurchasePlugin
{
    public static bool TestPaid;

    static readonly List<string> _unconsumed = new List<string>();

    readonly PurchasePluginRelay _relay;
    bool _busy;

    public PurchasePlugin(GameObject owner)
    {
        _relay = owner.AddComponent<PurchasePluginRelay>();
    }

    public bool Purchase(string productId, string userId)
    {
        if (_busy)
        {
            return false;
        }
        _busy = true;
        if (!TestPaid)
        {
            _relay.Send("OnFailedPurchase", MiniJSON.Json.Serialize(new Dictionary<string, object> { { "response", -1005 }, { "message", "not paid" } }));
            return true;
        }
        string receipt = Receipt(productId, userId);
        _unconsumed.Add(receipt);
        _relay.Send("OnSucceededPurchase", receipt);
        return true;
    }

    public bool UnpaidList()
    {
        if (_busy)
        {
            return false;
        }
        _busy = true;
        var list = new List<object>();
        foreach (string receipt in _unconsumed)
        {
            var retry = (Dictionary<string, object>)MiniJSON.Json.Deserialize(receipt);
            retry["isRetry"] = true;
            list.Add(MiniJSON.Json.Serialize(retry));
        }
        _relay.Send("OnUnpaidComplete", MiniJSON.Json.Serialize(list));
        return true;
    }

    public void Consume(string productId)
    {
        string found = _unconsumed.Find(r => ProductIdOf(r) == productId);
        if (found == null)
        {
            _relay.Send("OnFailedConsume", productId);
            return;
        }
        _unconsumed.Remove(found);
        _relay.Send("OnSucceededConsume", productId);
    }

    public void Finish()
    {
        _busy = false;
    }

    static string Receipt(string productId, string userId)
    {
        var order = new Dictionary<string, object>
        {
            { "orderId", Guid.NewGuid().ToString() },
            { "productId", productId },
            { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
            { "purchaseState", 0 },
            { "developerPayload", userId },
        };
        return MiniJSON.Json.Serialize(new Dictionary<string, object>
        {
            { "itemType", "inapp" },
            { "originalJson", MiniJSON.Json.Serialize(order) },
            { "signature", "" },
            { "isRetry", false },
        });
    }

    static string ProductIdOf(string receipt)
    {
        var root = (Dictionary<string, object>)MiniJSON.Json.Deserialize(receipt);
        var order = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)root["originalJson"]);
        return (string)order["productId"];
    }
}

/// <summary>Delivers the store's answers to the owner object on the next frame.</summary>
public class PurchasePluginRelay : MonoBehaviour
{
    readonly Queue<KeyValuePair<string, string>> _answers = new Queue<KeyValuePair<string, string>>();

    public void Send(string method, string argument)
    {
        _answers.Enqueue(new KeyValuePair<string, string>(method, argument));
    }

    void Update()
    {
        while (_answers.Count > 0)
        {
            var answer = _answers.Dequeue();
            foreach (MonoBehaviour target in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = target.GetType().GetMethod(answer.Key, new[] { typeof(string) });
                if (m != null)
                {
                    m.Invoke(target, new object[] { answer.Value });
                }
            }
        }
    }
}
