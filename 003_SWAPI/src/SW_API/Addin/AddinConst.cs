/*
 * Add-in command codes whose values are distinct powers of two, combinable by bitwise OR.
 */
namespace SW_API.Addin
{
    public enum CommandItemFlags
    {
        MenuItem = 1,
        ToolbarItem = 2
    }

    public enum CommandTabButtonTextDisplay
    {
        CommandTabButton_NoText = 1,
        CommandTabButton_TextBelow = 2,
        CommandTabButton_TextHorizontal = 4
    }
}
