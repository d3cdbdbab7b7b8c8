namespace VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.Dapper
{
    /// <summary>
    /// Named parameters of a query under the name the code imports; the Dapper package binds them.
    /// </summary>
    public class DynamicParameters : global::Dapper.DynamicParameters
    {
    }
}
