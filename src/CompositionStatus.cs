/*
 * Lists the states a magic composition step can be in.
 */
namespace TormeBex
{
    public enum CompositionStatus
    {
        None,
        Ready,
        SkipSelect,
        MagicSelect,
        MakeQuestion,
        Composition,
        Cutin,
        Finish
    }
}
