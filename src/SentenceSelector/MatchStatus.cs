/*
 * An enum of four outcomes: NoMatch, Matched, MoreMatches and PartialMatch.
 */
namespace SentenceSelector
{
    public enum MatchStatus
    {
        NoMatch,
        Matched,
        MoreMatches,
        PartialMatch
    }
}
