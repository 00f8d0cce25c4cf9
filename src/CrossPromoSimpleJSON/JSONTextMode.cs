/*
 * Selects the JSON text layout, Compact or Indent, where Compact is the default value of 0.
 */
namespace CrossPromoSimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
