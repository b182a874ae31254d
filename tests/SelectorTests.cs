/*
 * Tests the sentence selector against its shipped question data, without starting the app. It
 * covers the threshold-bounded edit distance, synonym replacement, keyword similarity, filtering,
 * and matching with the synonym file gone. Most tests use the shared Selector.Instance. The last
 * one builds its own selector through a non-public constructor, so that constructor runs while the
 * file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SentenceSelector;
using Xunit;

public class SelectorTests
{
    private static int Distance(string source, string target, int threshold)
    {
        // Characters are passed as int codes, the form the distance method takes.
        return Selector.DamerauLevenshteinDistance(source.Select(c => (int)c).ToArray(), target.Select(c => (int)c).ToArray(), threshold);
    }

    [Fact]
    public void DistanceCountsATranspositionOnceAndStopsPastTheThreshold()
    {
        // iron to rion is one swap of adjacent letters, so the distance is 1, not 2. kitten to
        // sitting is 3, which fits threshold 3, but with threshold 2 the result is int.MaxValue.
        // iron to iron overload needs 9 insertions, over the limit of 8.
        Assert.Equal(1, Distance("iron", "rion", 5));
        Assert.Equal(3, Distance("kitten", "sitting", 3));
        Assert.Equal(int.MaxValue, Distance("kitten", "sitting", 2));
        Assert.Equal(int.MaxValue, Distance("iron", "iron overload", 8));
    }

    [Theory]
    [InlineData("What is iron overload?", "Q1")]
    [InlineData("what are the signs of iron overload", "Q3")]
    [InlineData("How is iron overload treated?", "Q5 Q6")]
    [InlineData("hello there", "")]
    public void ShippedDataMatchesOneSeveralOrNone(string query, string expected)
    {
        MatchResult result = Selector.Instance().FindMatchingQuestion(query);
        // Matched ids are sorted and joined, so several matches compare as one string. No match
        // gives an empty string, which must go with NoMatch.
        Assert.Equal(expected, string.Join(" ", result.Reports.Select(r => r.QID).OrderBy(id => id)));
        Assert.Equal(expected.Length == 0 ? MatchStatus.NoMatch : MatchStatus.Matched, result.Status);
    }

    [Fact]
    public void SynonymsAndUnknownWordsAreReplacedAsWholeWordsOnly()
    {
        AlternativeWordsSelector words = new AlternativeWordsSelector();
        foreach (string known in new[] { "think", "have", "iron", "overload" })
        {
            words.AddMasterWord(known, string.Empty);
        }
        // With true, words not added as master words become empty, which leaves the extra spaces
        // seen here. With false they are kept.
        Assert.Equal(" think  have iron overload", words.FindMatchingSentence("i think i have iron overload", true).Result);
        // Only the exact phrase blood letting is replaced; blood lettings stays as it is.
        Assert.Equal("venesection and blood lettings", words.FindMatchingSentence("blood letting and blood lettings", false).Result);
        Assert.Equal("symptoms of iron", words.FindMatchingSentence("signs of iron", false).Result);
        // meal becomes food, but oatmeal is left unchanged.
        Assert.Equal("is oatmeal a food", words.FindMatchingSentence("is oatmeal a meal", false).Result);
        Assert.Equal("is haemochromatosis inherited", words.FindMatchingSentence("is iron storage disease inherited", false).Result);
    }

    [Fact]
    public void KeywordsCountInQueryWordsThatAreOver80PercentSimilar()
    {
        Dictionary<string, int> matched = new Dictionary<string, int>();
        Selector selector = Selector.Instance();
        // Only keywords that pass are added to matched, so after the failing calls it holds
        // symptom alone.
        Assert.True(selector.CheckLevelKeywords("symptoms", new[] { "symptoms" }, new List<string> { "symptom" }, matched));
        Assert.False(selector.CheckLevelKeywords("inflammation", new[] { "inflammation" }, new List<string> { "in" }, matched));
        Assert.False(selector.CheckLevelKeywords("foods", new[] { "foods" }, new List<string> { "food" }, matched));
        Assert.Equal(new[] { "symptom" }, matched.Keys);
    }

    [Fact]
    public void FilterKeepsOnlyQuestionsThatEveryWordReaches()
    {
        Selector selector = Selector.Instance();
        // venesection and iron together reach only Q5. venesection and chelation share no
        // question, so the result is empty.
        Assert.Equal(new[] { "Q5" }, selector.FilterQueries("venesection iron").Reports.Select(r => r.QID));
        Assert.Empty(selector.FilterQueries("venesection chelation").Reports);
    }

    [Fact]
    public void WithoutTheSynonymFileQuestionsAreStillAnswered()
    {
        string synonyms = Path.Combine(AppContext.BaseDirectory, "Resources", "alternatewords.txt");
        string away = Path.Combine(AppContext.BaseDirectory, "alternatewords.away");
        File.Move(synonyms, away);
        try
        {
            // The constructor is non-public, so reflection builds a fresh selector, with an empty
            // string argument, after the synonym file is moved away. The finally block moves the
            // file back even when the assertion fails.
            Selector selector = (Selector)Activator.CreateInstance(typeof(Selector), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { string.Empty }, null);
            Assert.Equal(new[] { "Q1" }, selector.FindMatchingQuestion("What is iron overload?").Reports.Select(r => r.QID));
        }
        finally
        {
            File.Move(away, synonyms);
        }
    }
}
