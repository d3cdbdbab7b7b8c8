/*
 * A named saved entry holding one selected item id; Clone returns a copy through the base CloneAs.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class SavedSelectedItem : EntityBase, ISAPISavedSelectedItem
    {
        public string Name { get; set; }

        public int SelectedItemId { get; set; }

        public ISAPISavedSelectedItem Clone()
        {
            return CloneAs<ISAPISavedSelectedItem>();
        }
    }
}
