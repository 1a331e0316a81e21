namespace Common
{
    /// <summary>
    /// How hard a bingo card's conditions are. The numbers are stored in saved cards.
    /// </summary>
    public enum BingoDifficulty
    {
        Easy,
        Medium,
        Hard
    }
}
