namespace VALNEVIK.Huxley.Services.Validation
{
    /// <summary>
    /// An option determing the nature of the operation toward the aggregate root entity.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Any changes.
        /// </summary>
        Any = 0,

        /// <summary>
        /// Add a new entity.
        /// </summary>
        Add = 1,

        /// <summary>
        /// Edit an existing entity.
        /// </summary>
        Edit = 2,

        /// <summary>
        /// Delete an existing entity.
        /// </summary>
        Delete = 3
    }
}
