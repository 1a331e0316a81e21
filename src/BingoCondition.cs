/// <summary>
/// What a bingo tile asks of a round. The numbers are stored in saved cards, so new members go at the end.
/// </summary>
public enum BingoCondition
{
    Buy,
    Carrots,
    Hops,
    SuperHops,
    Mountain,
    Points
}
