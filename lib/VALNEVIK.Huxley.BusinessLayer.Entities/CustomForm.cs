/*
 * Stores a custom form's name, its optional numeric type and category, and its Content string;
 * Clone returns the result of CloneAs typed as ISAPICustomForm.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CustomForm : EntityBase, ISAPICustomForm
    {
        public string Name { get; set; }

        public int? FormType { get; set; }

        public int? FormCategory { get; set; }

        public string Content { get; set; }

        public ISAPICustomForm Clone()
        {
            return CloneAs<ISAPICustomForm>();
        }
    }
}
