namespace VALNEVIK.Huxley.Utilities.Sequences
{
    /// <summary>An event id typed by hand that carries no running number; it never moves a sequence.</summary>
    public class CustomEventIdentifier : EventIdentifier
    {
        private readonly string _text;

        public CustomEventIdentifier(string text)
            : base(text, 0, 1)
        {
            _text = text;
        }

        public override bool IsAssociatedWith(string prefix)
        {
            return false;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
