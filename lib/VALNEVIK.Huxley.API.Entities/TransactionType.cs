namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What a tax code does with its tax on the collected (sale) or paid (purchase) side: none; collected
    /// into or claimed from its linked account; withheld from the payment; expensed with the line; or
    /// settled after the event.
    /// </summary>
    public enum TransactionType
    {
        None = 0,
        Collected = 1,
        Payed = 2,
        Expensed = 3,
        PostEvent = 4,

        // The names the tax code rules use for the same behaviours.
        NotUsed = None,
        TaxPayedOrReceived = Collected,
        WithholdingPayable = Payed,
        AccruedDutyPayable = PostEvent,

        // Behaviours of another version's tax model that the tax transaction rules name: a code whose tax is
        // only collected, and tax on freight. None of this model's codes or services takes them (a sale's
        // claimable tax is Collected), so they stay values of their own.
        CollectedTax = 5,
        FreightTax = 6
    }
}
