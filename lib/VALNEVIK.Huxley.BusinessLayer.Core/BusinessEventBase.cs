using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// The entity class of every business event (BusinessEvent derives from it); the business event rules
    /// name it as the entity they are written for.
    /// </summary>
    public abstract class BusinessEventBase : EntityBase
    {
    }
}
