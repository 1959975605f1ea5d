namespace Lorderix
{
    /// <summary>
    /// Outcome of a store purchase. PurchaseResult stores it as its int value, so the order of
    /// the members must not change.
    /// </summary>
    public enum PurchaseResultType
    {
        Succeeded,
        FailedSetUp,
        FailedQueryInventory,
        FailedPurchase,
    }
}
