/*
 * Parses a purchase finish reply into a state code and a purchase history. SucceededPurchase
 * combines the state with the base IsSuccess flag.
 */
using System.Collections.Generic;
using Lorderix.Purchases;

namespace Lorderix.API.Purchase
{
    public sealed class FinishResponse : ServerResponse
    {
        private class ValueKey
        {
            public static readonly string State = "state";
            public static readonly string PurchaseHistory = "purchase_history";
        }

        public enum StateType
        {
            Succeeded = 0,
            SucceededRetry = 1,
            AlreadySucceeded = 2,
            Failed = -1,
        }

        public FinishResponse()
        {
        }

        public StateType State { get; private set; }
        public PurchaseHistory PurchaseHistory { get; private set; }
        /// <summary>
        /// The state is cast from an int without validation, so Succeeded, SucceededRetry,
        /// AlreadySucceeded and any unnamed code such as 5 all count as success. Only -1 or a
        /// failed base response does not.
        /// </summary>
        public bool SucceededPurchase => IsSuccess && State != StateType.Failed;

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            State = (StateType)dictionary.GetValue<int>(ValueKey.State);
            PurchaseHistory = Entity.ConvertTo<PurchaseHistory>(dictionary.GetValue(ValueKey.PurchaseHistory));
        }
    }
}
