using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An action that schedules run (the table of every kind of action).
    /// </summary>
    public class ActionBase : EntityBase, ISAPIAction
    {
        public ISAPIAction Clone()
        {
            return CloneAs<ISAPIAction>();
        }
    }
}
