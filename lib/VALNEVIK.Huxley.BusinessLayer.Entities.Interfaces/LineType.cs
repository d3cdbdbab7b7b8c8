namespace VALNEVIK.Huxley.BusinessLayer.Entities.Interfaces
{
    /// <summary>The kinds of line a draft sale has.</summary>
    public static class LineType
    {
        public const int Service = 0;

        public const int Item = 1;

        public const int Header = 2;
    }
}
