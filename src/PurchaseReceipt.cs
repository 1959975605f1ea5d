/*
 * Parses the purchase plugin's JSON into an immutable receipt, with one parser for successful
 * results and one for failures; both return null instead of throwing when the text does not parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix
{
    public sealed class PurchaseReceipt
    {
        private PurchaseReceipt()
        {
        }

        // to provides additional information to accounting department.
        public string OriginalString { get; private set; }
        // Specified "inapp", if it is not consumption.
        public string ItemType { get; private set; }
        ///<summary>
        /// Be able to deserialize a string as a Dictionary.
        ///</summary>
        public string SignedData { get; private set; }
        public string Signature { get; private set; }
        public bool IsRetry { get; private set; }
        // valid if ItemType is inapp only
        public string ProductId { get; private set; }
        public bool IsCanceled { get; private set; }
        public bool IsError { get; private set; }

        public static PurchaseReceipt TryParseSucceedString(string jsonString)
        {
            // Success receipts never set IsCanceled or IsError, so both stay false.
            var receipt = new PurchaseReceipt();
            receipt.OriginalString = jsonString;
            try
            {
                // The outer object carries itemType, originalJson, signature and isRetry;
                // originalJson is itself a JSON string, parsed again below for productId.
                var root = MiniJSON.Json.Deserialize(jsonString) as System.Collections.IDictionary;

                receipt.ItemType = Convert.ToString(root["itemType"]);
                receipt.SignedData = Convert.ToString(root["originalJson"]);
                receipt.Signature = Convert.ToString(root["signature"]);
                receipt.IsRetry = Convert.ToBoolean(root["isRetry"]);

                var signed = MiniJSON.Json.Deserialize(receipt.SignedData) as System.Collections.Generic.Dictionary<string, object>;
                receipt.ProductId = Convert.ToString(signed["productId"]);
            }
            catch
            {
                // Any exception in either parse discards the partly filled receipt.
                return null;
            }
            return receipt;
        }

        public static PurchaseReceipt TryParseFailedString(string jsonString)
        {
            var receipt = new PurchaseReceipt();
            receipt.OriginalString = jsonString;
            try
            {
                var root = MiniJSON.Json.Deserialize(jsonString) as System.Collections.Generic.Dictionary<string, object>;
                // Without originalJson there is no product to read, and the null result makes
                // PurchaseResult fall back to the response code.
                if (!root.ContainsKey("originalJson"))
                    return null;

                var originalJson = root["originalJson"] as string;
                var signed = MiniJSON.Json.Deserialize(originalJson) as System.Collections.Generic.Dictionary<string, object>;
                receipt.ProductId = Convert.ToString(signed["productId"]);

                // A purchaseState of 1 marks the receipt canceled and any other value, such as 0
                // or 2, marks it an error, so a parsed failure receipt has exactly one flag set.
                int orderState = Convert.ToInt32(signed["purchaseState"]);
                // Canceled
                if (orderState == 1)
                    receipt.IsCanceled = true;
                else
                    receipt.IsError = true;

                return receipt;
            }
            catch
            {
                return null;
            }
        }
    }
}
