using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A repository of one kind of schedule, which keeps the schedule's links to its actions in step with its
    /// action ids when it is saved.
    /// </summary>
    public class ScheduleRepositoryBase<TEntity, TINT> : RepositoryBase<TEntity, TINT>
        where TEntity : Schedule, TINT, new()
        where TINT : class
    {
        public override void Insert(IUnitOfWork uow, TINT item)
        {
            base.Insert(uow, item);
            LinkActions(uow, (TEntity)item);
        }

        public override void Update(IUnitOfWork uow, TINT item)
        {
            base.Update(uow, item);
            var schedule = (TEntity)item;
            var links = ((HuxleyDataContext)uow).GetTable<ScheduleAction>();
            links.DeleteAllOnSubmit(links.Where(l => l.ScheduleId == schedule.RecordID).ToList());
            LinkActions(uow, schedule);
        }

        private static void LinkActions(IUnitOfWork uow, TEntity schedule)
        {
            var links = ((HuxleyDataContext)uow).GetTable<ScheduleAction>();
            foreach (var actionId in schedule.Actions.Distinct())
            {
                links.InsertOnSubmit(new ScheduleAction { Schedule = schedule, ActionId = actionId });
            }
        }
    }
}
