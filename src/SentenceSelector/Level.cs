namespace SentenceSelector
{
    /// <summary>
    /// The keyword levels that Context keeps: One is Level1, the heaviest.
    /// </summary>
    public enum Level
    {
        One,
        Two,
        Three
    }
}
