using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A heading line of a sale (a description only).</summary>
    public class SaleEventHeaderLine : SaleEventLineBase, ISaleEventHeaderLine
    {

    }
}
