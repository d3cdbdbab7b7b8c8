/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    class InventoriedItemValidation
    {
    }
}
