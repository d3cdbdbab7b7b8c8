namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An image of a form template, in its place among the template's images.
    /// </summary>
    public class FormTemplateImage : EntityBase
    {
        public int FormTemplateSettingsId { get; set; }

        public int Position { get; set; }

        public byte[] Data { get; set; }
    }
}
