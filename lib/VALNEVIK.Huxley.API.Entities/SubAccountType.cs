namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The sub type of an account, stored as a number (SubAcctType). Bank, BankAccount, BankParent, BankBalance and
    /// CashAssets name the same sub type (a bank account, the cash account that money is spent from, received into and
    /// transferred between), as do Credit, CreditCard and LinesOfCredit (a credit card account).
    /// </summary>
    public enum SubAccountType
    {
        Assets = 0,
        BankAccounts = 3,
        BankParent = 5,
        BankBalance = BankParent,
        // A bank account: the names the code uses for the same sub type.
        Bank = BankParent,
        BankAccount = BankParent,
        CashAssets = BankBalance,
        CostOfSales = 7,
        CreditCard = 9,
        Credit = CreditCard,
        CurrencyGainOrLoss = 10,
        CurrentLiabilities = 11,
        Discount = 12,
        DrawingsOrDividends = 13,
        Equity = 14,
        Expense = 15,
        FixedAssets = 16,
        GstParent = 17,
        Income = 18,
        Liabilities = 19,
        LinesOfCredit = CreditCard,
        LongTermDebt = 21,
        OtherAssets = 22,
        OtherCurrentLiability = 23,
        OtherExpense = 24,
        OtherLiabilities = 25,
        OtherLiability = 26,
        PPSLandAndBuildings = 27,
        ShareholdersEquity = 28,
        TaxAccount = 29,
        TermLiabilities = 30,
        Unknown = 31
    }
}
