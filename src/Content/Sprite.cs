namespace QuizQuest.Content
{
    /// <summary>
    /// Keys for SpriteManager's general sprites; none are loaded yet.
    /// </summary>
    public enum Sprite
    {
    }
}
