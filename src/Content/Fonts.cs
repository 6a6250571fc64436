/*
 * Keys under which FontManager stores and looks up loaded fonts.
 */
namespace QuizQuest.Content
{
    public enum Fonts
    {
        MenuTitle = 0,
        MenuMain
    }
}
