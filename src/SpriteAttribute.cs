/*
 * Flip options for sprite drawing: none, horizontal, vertical or both.
 */
namespace TormeBex
{
    public enum SpriteAttribute
    {
        None,
        HorizontalReverse,
        VerticalReverse,
        AllReverse
    }
}
