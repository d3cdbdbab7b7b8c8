namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item line (SaleEventItemLineTemplate); declared here as far as the item model names it (the item it is of).
    /// </summary>
    public class SaleEventItemLineTemplate : EntityBase
    {
        public int? ItemId { get; set; }
    }
}
