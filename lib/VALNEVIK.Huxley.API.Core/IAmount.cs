namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>An amount of money: its value and its value in the local currency.</summary>
    public interface IAmount
    {
        decimal Value { get; }

        decimal ValueInLocalCurrency { get; }
    }
}
