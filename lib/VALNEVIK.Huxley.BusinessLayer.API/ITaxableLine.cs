using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line that carries tax: the tax transaction worked out for it.</summary>
    public interface ITaxableLine
    {
        ITaxTransaction TaxTransaction { get; set; }
    }
}
