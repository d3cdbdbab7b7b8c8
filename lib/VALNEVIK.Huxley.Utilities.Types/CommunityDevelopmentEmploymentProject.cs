namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: CommunityDevelopmentEmploymentProject.</summary>
    public class CommunityDevelopmentEmploymentProject
    {
        public CommunityDevelopmentEmploymentProject(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
