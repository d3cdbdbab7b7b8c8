using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An activity of the company file.
    /// </summary>
    public class Activity : EntityBase, ISAPIActivity
    {
        public ISAPIActivity Clone()
        {
            return CloneAs<ISAPIActivity>();
        }
    }
}
