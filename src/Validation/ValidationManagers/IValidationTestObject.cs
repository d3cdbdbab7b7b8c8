using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Business object with only a memo and an identifier, which validation rules can compare
    /// against.
    /// </summary>
    public interface IValidationTestObject : IBusinessObject
    {
        // A simple memo field of the test object
        string Memo { get; set; }

        // An identifier string that can be compared in a validation rule
        string Identifier { get; set; }
    }
}
