/*
 * Wraps one purchase outcome as a result type plus the raw string parameter, from which Create
 * derives the receipt and the error and cancel flags. Serialize keeps only the type and parameter.
 * Deserialize rebuilds through Create, so the derived fields are recomputed rather than stored.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
    public class PurchaseResult
    {
        private PurchaseResult()
        {
        }

        public PurchaseResultType Type { get; protected set; }

        public string Parameter { get; protected set; }

        /// <summary>
        /// Null for result types other than Succeeded and FailedPurchase, and whenever parsing
        /// fails.
        /// </summary>
        public PurchaseReceipt Receipt { get; protected set; }

        public bool IsError { get; protected set; }

        public bool IsCanceled { get; protected set; }

        public static PurchaseResult Create(PurchaseResultType type, string parameter)
        {
            var result = new PurchaseResult();
            result.Type = type;
            result.Parameter = parameter;

            // For Succeeded, an unparsable parameter counts as an error, while a parsed one copies
            // the receipt's flags.
            if (type == PurchaseResultType.Succeeded)
            {
                result.Receipt = PurchaseReceipt.TryParseSucceedString(parameter);
                if (result.Receipt == null)
                {
                    result.IsError = true;
                }
                else
                {
                    result.IsError = result.Receipt.IsError;
                    result.IsCanceled = result.Receipt.IsCanceled;
                }
            }
            else if (type == PurchaseResultType.FailedPurchase)
            {
                result.Receipt = PurchaseReceipt.TryParseFailedString(parameter);
                // Without a failure receipt, the parameter's response code decides: -1005 counts
                // as canceled, any other code as an error, and unreadable JSON as an error.
                if (result.Receipt == null)
                {
                    try
                    {
                        var dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(parameter);
                        int response = Convert.ToInt32(dic["response"]);
                        result.IsCanceled = response == -1005;
                        result.IsError = !result.IsCanceled;
                    }
                    catch (Exception)
                    {
                        result.IsCanceled = false;
                        result.IsError = true;
                    }
                }
                else
                {
                    result.IsError = result.Receipt.IsError;
                    result.IsCanceled = result.Receipt.IsCanceled;
                }
            }
            else
            {
                // Every other type, such as FailedSetUp or FailedQueryInventory, is an error with
                // no receipt.
                result.IsError = true;
            }
            return result;
        }


        public static PurchaseResult Deserialize(string jsonString)
        {
            var dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(jsonString);
            // The type is stored as its integer value, so renumbering PurchaseResultType changes
            // what saved strings mean.
            var type = (PurchaseResultType)Convert.ToInt32(dic["type"]);
            var parameter = Convert.ToString(dic["parameter"]);
            return Create(type, parameter);
        }

        public string Serialize()
        {
            var result = new Dictionary<string, object>()
            {
                { "type", (int)this.Type },
                { "parameter", this.Parameter }
            };
            return MiniJSON.Json.Serialize(result);

        }
    }
}
