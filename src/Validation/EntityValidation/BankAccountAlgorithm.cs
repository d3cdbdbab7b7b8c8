namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// The algorithms for validating Bank Account numbers.
    /// </summary>
    internal enum BankAccountAlgorithm
    {
        /// <summary>
        /// The default is 'Unknown'.
        /// </summary>
        Unknown,
        /// <summary>
        /// These letters name algorithms as they stand; Unknown, the default value, stays first.
        /// </summary>
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        X,
    }
}
