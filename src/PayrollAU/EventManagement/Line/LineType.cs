/*
 * Tells individual lines apart from Fbt lines.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line
{
    public enum LineType
    {
        Individual,
        Fbt
    }
}
