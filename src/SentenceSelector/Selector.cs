/*
 * Matches free-text queries against the FAQ set. Selector is a lazily created singleton whose
 * constructor reads the FAQs through DataManager, creates the synonym rewriter and calls Load.
 * Load indexes FAQs by QID, registers their words as known synonym keys and builds a WordTrie
 * whose nodes carry the QIDs passing through them. FindMatchingQuestion normalizes and rewrites
 * the query, gathers candidate QIDs by walking each query word through the trie, scores them by
 * level keywords and edit-distance similarity to each phrasing, and returns every FAQ tied at the
 * top score. A unique match with a Level1 keyword stores its Level2 and Level3 hits in _context,
 * which the next query reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SentenceSelector
{
    /// <summary>
    /// Trie built from the FAQ questions and level keywords.
    /// - each node keeps the ids of the questions that pass through it
    /// </summary>
    [System.Serializable]
    internal class WordTrie
	{
        char letter;

		private Dictionary<char, WordTrie> nextLetter = new Dictionary <char, WordTrie> ();

		private List<string> QuestionList = new List<string>();

        /// <summary>
        /// QID to the number of indexed strings whose path runs through this node; only the keys
        /// are read.
        /// </summary>
        private Dictionary<string, int> Faqs = new Dictionary<string, int>();

        

        public WordTrie(char ch)
        {
            this.letter = ch;
        }

        public WordTrie Find(char ch)
        {
            return nextLetter.ContainsKey(ch) ? nextLetter[ch] : null;
        }

        /// <summary>
        /// Creates the child on first use and tags it with QID, so the node reached by any prefix
        /// lists every QID having a word with that prefix; the root itself is never tagged.
        /// </summary>
        public WordTrie AddChar(char ch, string QID)
        {

            if (!nextLetter.ContainsKey(ch))
            {
                nextLetter[ch] = new WordTrie(ch);
            }

            nextLetter[ch].SetQID(QID);
            return nextLetter[ch];
        }

        public char Letter
        {
            get { return letter; }
        }

        public void SetQID(string QID)
        {
            if (!Faqs.ContainsKey(QID))
            {
                Faqs[QID] = 0;
            }
            Faqs[QID]++;
        }

        public List<string> GetQuestionIDList()
        {
            // Returns a new list, so callers may keep it while the trie changes.
            return new List<string>(Faqs.Keys);
        }
    }

    public class MatchReport
    {
        public float Score = 0;
        public MatchRank Rank;

        public string Question = string.Empty;
        public string Answer = string.Empty;
        public string QID = string.Empty;

        public MatchReport(string q, string a, string id, float score = 0)
        {
            this.QID = id;
            this.Question = q;
            this.Answer = a;
            this.Score = score;
        }

        /// <summary>
        /// FindMatchingQuestion passes qindex 0, so its reports show each FAQ's first phrasing.
        /// </summary>
        public MatchReport(FAQ faq, float score = 0, int qindex = 0, MatchRank rank = null)
        {
            this.QID = faq.QID;
            this.Question = faq.Questions[qindex];
            this.Answer = faq.Answer;
            this.Score = score;
            this.Rank = rank;
        }
    }

    internal class MatchResult 
    {
        public MatchStatus Status = MatchStatus.NoMatch;
        public List<MatchReport> Reports = new List<MatchReport>();
    }

    public class MatchRank
    {
        public string Question;
        public string Answer;
        public int Score = 0;

        public int ContextScore = 0;

        /// <summary>
        /// Query words whose trie walk reached this QID, each stored once with value 1.
        /// </summary>
        public Dictionary<string, int> WordMatch = new Dictionary<string, int>();

        /// <summary>
        /// Edit distance to the phrasing compared last; int.MaxValue when it passed the threshold
        /// of 50.
        /// </summary>
        public int SentenceMatch = int.MaxValue;

        /// <summary>
        /// Keyword hits per level, filled by CheckLevelKeywords with at most one keyword per call.
        /// </summary>
        public Dictionary<string, int> Level1Match = new Dictionary<string, int>(); 
        public Dictionary<string, int> Level2Match = new Dictionary<string, int>();
        public Dictionary<string, int> Level3Match = new Dictionary<string, int>();
        public Dictionary<string, int> Level4Match = new Dictionary<string, int>();
    }

    internal class Context
    {
        public List<string> Level1 = new List<string>();
        public List<string> Level2 = new List<string>();
        public List<string> Level3 = new List<string>();

        /// <summary>
        /// True when any entry of the chosen level list appears in keywords; any level other than
        /// One or Two selects Level3.
        /// </summary>
        public bool IsKeywordExists(List<string> keywords, Level level) 
        {
            List<string> matchlist = level == Level.One ? Level1 : (level == Level.Two ? Level2 : Level3);

            foreach(string acceptedword in matchlist)
            {
                if (keywords.Contains(acceptedword))
                {
                    return true;
                }
            }

            return false;
        }
    }

    [Serializable]
    internal class Selector
	{
        /// <summary>
        /// Guards lazy creation so concurrent first calls build a single instance.
        /// </summary>
        private static object _sync = new object();
        private static Selector selector = null;
        private AlternativeWordsSelector _alternateWords;
        private Context _context = new Context();
        private Selector(string path)
        {
            FAQSerializer list = DataManager.GetFAQList();
            // If building the synonym rewriter throws, the error is logged, _alternateWords stays
            // null, and matching uses the normalized query without rewriting.
            try
            {
                _alternateWords = new AlternativeWordsSelector();
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load alternate words : Error " + e.Message);
            }
            this.Load(list.faqs.ToArray());
        }

        

        /// <summary>
        /// Only the first call creates the instance; a path computed on later calls has no effect
        /// once the instance exists.
        /// </summary>
        public static Selector Instance(string path = "")
        {
            if (string.IsNullOrEmpty(path))
            {
                Debug.Log("Platform " + Application.platform);
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        path = "jar:file://" + Application.dataPath + "!/assets";
                        break;
                    default:
                        path = Application.streamingAssetsPath;
                        break;
                }
                Debug.Log("Platform file path: " + path);
            }
            lock (_sync)
            {
                if (selector == null)
                {
                    selector = new Selector(path);
                }
            }

            return selector;
        }

        /// <summary>
        /// Example: "Log-in / out?" becomes "log in   out": '?' is removed while '/', '.', ',' and
        /// '-' become spaces, so splitting on single spaces can yield empty tokens.
        /// </summary>
        public static string Replace(string word)
        {
            return word.ToLower().Trim()
                .Replace("?", string.Empty)
                .Replace("/", " ")
                .Replace(".", " ")
                .Replace(",", " ")
                .Replace("-", " ");
        }

		/// <summary>
		/// FAQ by QID; a later FAQ with the same QID replaces the earlier one.
		/// </summary>
		private Dictionary<string, FAQ> Questions = new Dictionary<string, FAQ> ();
        
        /// <summary>
        /// IsFAQ entries grouped by lowercased Heading, returned as is by GetHelp.
        /// </summary>
        private Dictionary<string, List<FAQ>> HelpQuestions = new Dictionary<string, List<FAQ>>();

		private WordTrie HeadTrie = new WordTrie(' ');
		/// <summary>
		/// Creates the trie.
		/// </summary>
		private void CreateTrie()
		{
			foreach (var dat in Questions.Values)
			{
				foreach (string question in dat.Questions)
				{
					string qs = Selector.Replace(question);

					string[] qwords = qs.Split(new char[]{' '});

					// Question words are added one by one with no end marker, so a node answers
					// for every word having that prefix.
					foreach (string qword in qwords)
					{
                        WordTrie trie = HeadTrie;
                        foreach (char ch in qword.ToCharArray())
                        {
                            trie = trie.AddChar(ch, dat.QID);
                        }
					}
				}

				// Level keywords go in whole, spaces included; since queries are walked word by
				// word, a multi-word keyword is reached only through its first word. Level4 is not
				// indexed and counts only in scoring.
				foreach (string level1 in dat.Level1)
				{
					string qs = Selector.Replace(level1);

                    WordTrie trie = HeadTrie;
                    foreach (char ch in qs.ToCharArray())
                    {
                        trie = trie.AddChar(ch, dat.QID);
                    }
				}

				foreach (string level2 in dat.Level2)
				{
					string qs = Selector.Replace(level2);


                    WordTrie trie = HeadTrie;
                    foreach (char ch in qs.ToCharArray())
                    {
                        trie = trie.AddChar(ch, dat.QID);
                    }
				}

				foreach (string level3 in dat.Level3)
				{
					string qs = Selector.Replace(level3);

                    WordTrie trie = HeadTrie;
                    foreach (char ch in qs.ToCharArray())
                    {
                        trie = trie.AddChar(ch, dat.QID);
                    }
				}
			}
		}

		
		/// <summary>
		/// Keeps the FAQs reached by every query word: counter is the 1-based word position, and
		/// since each id appears once per node, matched[id] equals counter only if every word so
		/// far reached that id. Status is left at NoMatch.
		/// </summary>
		public MatchResult FilterQueries(string text)
		{
            MatchResult result = new MatchResult();
			Dictionary<string, int> matched = new Dictionary<string, int>();

			string[] querywords = text.ToLower().Split(new char[] { ' ' });

			int counter = 0;
			foreach(string word in querywords)
			{
				counter++;
				WordTrie headtrie = HeadTrie;
				foreach(char ch in word.ToCharArray())
				{
                    WordTrie next = headtrie.Find(ch);
					if (next == null) break;

					headtrie = next;
				}


				// Ids are split at '_' and the part before it is the key into Questions.
				foreach (string id in headtrie.GetQuestionIDList())
				{
					if (!matched.ContainsKey(id))
					{
						matched[id] = 0;
                    }
					matched[id]++;

					if (matched[id] < counter)
					{
						matched.Remove(id);
						MatchReport report = result.Reports.Find(x => x.QID == id.Split(new char[] { '_' })[0]);
                        if(report != null)
                        {
                            result.Reports.Remove(report);
                        }
					}
                    else
                    {
                        string qid = id.Split(new char[] { '_' })[0];
                        MatchReport report = result.Reports.Find(x => x.QID == qid);
                        if(report == null)
                        {
                            result.Reports.Add(new MatchReport(Questions[qid]));
                        }
                    }
				}

				// A question that this word did not reach falls behind the counter as well.
				List<string> reached = headtrie.GetQuestionIDList().ConvertAll(id => id.Split(new char[] { '_' })[0]);
				// An empty token from a double space reaches the untagged root and so clears every
				// report.
				result.Reports.RemoveAll(x => !reached.Contains(x.QID));
			}
			return result;
        }

        /// <summary>
        /// Records at most one keyword hit in matchWord and returns at the first. A keyword must
        /// first occur in query as a substring. An empty keyword list returns true but records
        /// nothing, so it earns no level score; callers read matchWord, not the return value.
        /// </summary>
        public bool CheckLevelKeywords(string query, string[] words, List<string> keywords, Dictionary<string, int> matchWord)
        {
            bool isMatch = keywords.Count == 0;

            if (!isMatch)
            {
                foreach (string keyword in keywords)
                {
                    if (query.Contains(keyword))
                    {
                        // A multi-word keyword counts on substring presence alone.
                        if (keyword.Contains(" "))
                        {
                            matchWord[keyword] = 1;
                            return true;
                        }
                        else
                        {
                            foreach (string qw in words)
                            {
                                // Because qw starts with keyword, the distance equals the count of
                                // extra trailing letters, so the test below depends only on the
                                // two lengths.
                                if (qw.StartsWith(keyword))
                                {
                                    int distance = DamerauLevenshteinDistance(new List<char>(qw.ToCharArray()).ConvertAll(Convert.ToInt32).ToArray(), 
                                        new List<char>(keyword.ToCharArray()).ConvertAll(Convert.ToInt32).ToArray(), int.MaxValue);
                                    
                                    // Exact match, or a similarity over 80%: a distance under 20% of
                                    // the longer length, e.g. "symptom" in "symptoms" gives 1/8 =
                                    // 12.5%, a match, and "log" in "logs" gives 1/4 = 25%, not one.
                                    if (distance == 0 || (((double)distance/Math.Max(qw.Length, keyword.Length)) * 100)<20)
                                    {
                                        matchWord[keyword] = 1;
                                        return true;
                                    }
                                }
                            }
                        }

                    }
                }
            }



            return isMatch;
        }

		/// <summary>
		/// Errors in the synonym rewrite fall back to the normalized query; errors while scoring
		/// are logged and keep the reports gathered so far; any other error returns the result as
		/// built.
		/// </summary>
		public MatchResult FindMatchingQuestion(string query)
		{
            query = Replace(query.ToLower());
            MatchResult result = new MatchResult();

            try
            {
                AlternateMatchResult alternateResult = null;
                try
                {
                    Debug.Log("Actual query '" + query);
                    if (this._alternateWords != null)
                    {
                        // removeUnknownWords is true, so words that are neither synonyms nor FAQ
                        // vocabulary drop out before matching.
                        alternateResult = this._alternateWords.FindMatchingSentence(query, true);
                    }
                }
                catch(Exception)
                {
                }
                

                string data = alternateResult != null ? alternateResult.Result : query;
                Debug.Log("Modified query '" + data);
                int[] nquery = new List<char>(data.ToCharArray()).ConvertAll(Convert.ToInt32).ToArray();
                Dictionary<string, MatchRank> matched = new Dictionary<string, MatchRank>();

                Dictionary<string, int> QIDList = new Dictionary<string, int>();

                string[] querywords = data.ToLower().Split(new char[] { ' ' });
                try
                {

                    foreach (string word in querywords)
                    {

                        // The walk stops at the first missing letter, so QIDs come from the
                        // longest indexed prefix of the word: "apple" can reach an FAQ indexed
                        // only under "apply", and a word whose first letter is absent reaches
                        // none.
                        WordTrie headtrie = HeadTrie;
                        foreach (char ch in word.ToCharArray())
                        {
                            WordTrie next = headtrie.Find(ch);
                            if (next == null) break;

                            headtrie = next;
                        }

                        foreach (string id in headtrie.GetQuestionIDList())
                        {
                            if (!matched.ContainsKey(id))
                            {
                                matched[id] = new MatchRank();
                            }
                            matched[id].WordMatch[word] = 1;

                            // Counts once per query word occurrence, so a repeated word counts
                            // twice, while WordMatch keeps it once.
                            QIDList[id] = (QIDList.ContainsKey(id) ? QIDList[id] + 1 : 1);
                        }
                    }

                    int maxscore = 0;
                    foreach (string id in QIDList.Keys)
                    {
                        // A candidate must be reached by at least two query words.
                        if (QIDList[id] < 2)
                        {
                            matched.Remove(id);
                            continue;
                        }

                        FAQ qa = Questions[id];
                        int score = 0;


                        // The four checks run independently; the scoring below gives level credit
                        // only when a Level4 keyword hits.
                        CheckLevelKeywords(data, querywords, qa.Level4, matched[id].Level4Match);
                        CheckLevelKeywords(data, querywords, qa.Level3, matched[id].Level3Match);
                        CheckLevelKeywords(data, querywords, qa.Level2, matched[id].Level2Match);
                        CheckLevelKeywords(data, querywords, qa.Level1, matched[id].Level1Match);


                        // Trace: all four levels give 7+11+17+35 = 70; Level4 with Level1 alone
                        // gives 7−7−7+35 = 28; Level4 to Level2 without Level1 gives
                        // 7+11+17−7−11−17 = 0, and any set lacking a Level1 hit nets 0 or less.
                        if (matched[id].Level4Match.Count > 0)
                        {
                            score += 7;

                            if (matched[id].Level3Match.Count > 0)
                            {
                                score += 11;
                            }
                            else
                            {
                                score -= 7;
                            }

                            if (matched[id].Level2Match.Count > 0)
                            {
                                score += 17;
                            }
                            else
                            {
                                score -= matched[id].Level4Match.Count > 0 ? 7 : 0;
                                score -= matched[id].Level3Match.Count > 0 ? 11 : 0;
                            }

                            if (matched[id].Level1Match.Count > 0)
                            {
                                score += 35;
                            }
                            else
                            {

                                score -= matched[id].Level4Match.Count > 0 ? 7 : 0;
                                score -= matched[id].Level3Match.Count > 0 ? 11 : 0;
                                score -= matched[id].Level2Match.Count > 0 ? 17 : 0;
                            }
                        }



                        Dictionary<string, int> level1keywords = new Dictionary<string, int>();
                        Dictionary<string, int> level2keywords = new Dictionary<string, int>();
                        Dictionary<string, int> level3keywords = new Dictionary<string, int>();

                        // The context lists come from the previous unique match, so these checks
                        // give the same result for every candidate; ContextScore is stored on the
                        // rank and is not added to score here.
                        CheckLevelKeywords(data, querywords, _context.Level3, level3keywords);
                        CheckLevelKeywords(data, querywords, _context.Level2, level2keywords);
                        CheckLevelKeywords(data, querywords, _context.Level1, level1keywords);

                        if (level3keywords.Count > 0)
                        {
                            matched[id].ContextScore += 11;
                        }

                        if (level2keywords.Count > 0)
                        {
                            matched[id].ContextScore += 17;
                        }

                        if (level1keywords.Count > 0)
                        {
                            matched[id].ContextScore += 35;
                        }

                        // maxsentencescore starts at 0 and only rises, so the sentence part adds
                        // between 0 and 70.
                        int maxsentencescore = 0;
                        foreach (string q in qa.Questions)
                        {
                            string qs = Selector.Replace(q);
                            int localscore = 0;

                            int[] nquestion = new List<char>(qs.ToCharArray()).ConvertAll(Convert.ToInt32).ToArray();
                            // Threshold 50: a length gap or a row minimum above 50 yields
                            // int.MaxValue.
                            matched[id].SentenceMatch = DamerauLevenshteinDistance(nquery, nquestion, 50);

                            // Example: a 20-character query, a 25-character phrasing and distance
                            // 5 give 20/25 = 0.8 and 15/20 = 0.75, which falls in the 0.65 band
                            // for 10 points; distance 0 gives 70.
                            double similaritywithquestion = Math.Abs(((qs.Length - matched[id].SentenceMatch) * 1.0) / (qs.Length));
                            // Uses the length of the text the distance was measured on, after
                            // synonym replacement.
                            double similaritywithquery = Math.Abs(((data.Length - matched[id].SentenceMatch) * 1.0) / (data.Length));

                            if (matched[id].SentenceMatch == int.MaxValue)
                            {
                                localscore = -50;
                            }
                            else if (similaritywithquestion == 1.0 && similaritywithquery == 1.0)
                            {
                                localscore = 70;
                            }
                            else if (similaritywithquestion >= 0.8 && similaritywithquery >= 0.8)
                            {
                                localscore = 62;
                            }
                            else if (similaritywithquestion >= 0.65 && similaritywithquery >= 0.65)
                            {
                                localscore = 10;
                            }

                            if (maxsentencescore <= localscore)
                            {
                                maxsentencescore = localscore;
                            }

                        }



                        score += maxsentencescore;


                        if (score <= 0)
                        {
                            // Do not include questions if nothing matches
                            matched.Remove(id);

                            continue;
                        }

                        matched[id].Score = score;
                        matched[id].Answer = qa.Answer;

                        // Reports hold every FAQ tied at the highest score seen; a higher score
                        // clears the earlier ones.
                        if (maxscore < score)
                        {
                            maxscore = score;
                            result.Reports.Clear();
                            result.Reports.Add(new MatchReport(Questions[id], score, 0, matched[id]));
                        }
                        else if (maxscore == score && score > 0)
                        {
                            try
                            {
                                result.Reports.Add(new MatchReport(Questions[id], score, 0, matched[id]));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

                if (result.Reports.Count >= 1)
                {
                    result.Status = MatchStatus.Matched;
                }

                // Context changes only for a single report with a Level1 hit; it then holds the
                // Level2 and Level3 keywords that FAQ matched, at most one each, and Level1 is
                // emptied.
                if (result.Reports.Count == 1)
                {
                    if (result.Reports[0].Rank.Level1Match.Count > 0)
                    {
                        _context.Level1.Clear();
                        _context.Level2.Clear();
                        _context.Level3.Clear();

                        _context.Level2.AddRange(result.Reports[0].Rank.Level2Match.Keys);
                        _context.Level3.AddRange(result.Reports[0].Rank.Level3Match.Keys);

                        result.Status = MatchStatus.Matched;
                    }
                }

            }
            catch(Exception)
            { }

			return result;
		}

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<string, List<FAQ>> GetHelp()
        {
            return HelpQuestions;
        }

		/// <summary>
		/// Must finish before matching, since CreateTrie runs after all FAQs of the call are
		/// stored; the constructor calls it. Question words and Level1–Level3 keyword words are
		/// registered with empty synonyms, so the rewrite in FindMatchingQuestion keeps them.
		/// </summary>
		public void Load(FAQ[] faqs)
		{
			foreach (var dat in faqs)
			{
				Questions[dat.QID] = dat;

				if (dat.IsFAQ)
                {
                    if (!HelpQuestions.ContainsKey(dat.Heading.ToLower()))
                    {
                        HelpQuestions[dat.Heading.ToLower()] = new List<FAQ>();
                    }
                    HelpQuestions[dat.Heading.ToLower()].Add(dat);
                }

				
				foreach (string question in dat.Questions)
				{
					string qs = Selector.Replace(question);

					string[] qwords = qs.ToLower().Split(new char[] { ' ' });

					foreach (string qword in qwords)
					{
						// Skipped where the synonym file failed to load and _alternateWords is null.
						this._alternateWords?.AddMasterWord(qword, string.Empty);
					}
				}

				foreach (string level1 in Questions[dat.QID].Level1)
				{
					string[] qwords = level1.Trim().Split(new char[] { ' ' });

                    foreach (string qword in qwords)
                    {
                        this._alternateWords?.AddMasterWord(qword.Trim(), string.Empty);
                    }
                }

				foreach (string level2 in Questions[dat.QID].Level2)
				{
                    string[] qwords = level2.Trim().Split(new char[] { ' ' });
                    foreach (string qword in qwords)
                    {
                        this._alternateWords?.AddMasterWord(qword.Trim(), string.Empty);
                    }
                }

				foreach (string level3 in Questions[dat.QID].Level3)
				{
                    string[] qwords = level3.Trim().Split(new char[] { ' ' });
                    foreach (string qword in qwords)
                    {
                        this._alternateWords?.AddMasterWord(qword.Trim(), string.Empty);
                    }
                }
			}

			CreateTrie();
		}

		private static void Swap<T>(ref T arg1, ref T arg2)
		{
			T temp = arg1;
			arg1 = arg2;
			arg2 = temp;
		}

		/// <summary>
		/// Optimal string alignment distance over int arrays: insertions, deletions, substitutions
		/// and swaps of two adjacent items each cost 1, so ab to ba is 1. Returns int.MaxValue when
		/// the length gap, a full row's minimum or the result exceeds threshold.
		/// </summary>
		public static int DamerauLevenshteinDistance(int[] source, int[] target, int threshold)
		{
			int length1 = source.Length;
			int length2 = target.Length;

			// Return trivial case - difference in string lengths exceeds threshhold
			if (Math.Abs(length1 - length2) > threshold) { return int.MaxValue; }

			// Ensure arrays [i] / length1 use shorter length 
			if (length1 > length2)
			{
				// The shorter input indexes the rows, so each row holds length1 + 1 cells.
				Swap<int[]>(ref target, ref source);
				Swap<int>(ref length1, ref length2);
			}

			int maxi = length1;
			int maxj = length2;

			// Three rolling rows for columns j, j−1 and j−2, the last used by the swap check.
			int[] dCurrent = new int[maxi + 1];
			int[] dMinus1 = new int[maxi + 1];
			int[] dMinus2 = new int[maxi + 1];
			int[] dSwap;

			for (int i = 0; i <= maxi; i++) { dCurrent[i] = i; }

			int jm1 = 0, im1 = 0, im2 = -1;

			for (int j = 1; j <= maxj; j++)
			{

				// Rotate
				dSwap = dMinus2;
				dMinus2 = dMinus1;
				dMinus1 = dCurrent;
				dCurrent = dSwap;

				// Initialize
				int minDistance = int.MaxValue;
				dCurrent[0] = j;
				im1 = 0; im2 = -1;

				for (int i = 1; i <= maxi; i++)
				{

					// im1, im2 and jm1 stay equal to i−1, i−2 and j−1 as indexes into the inputs.
					int cost = source[im1] == target[jm1] ? 0 : 1;

					int del = dCurrent[im1] + 1;
					int ins = dMinus1[i] + 1;
					int sub = dMinus1[im1] + cost;

					//Fastest execution for min value of 3 integers
					int min = (del > ins) ? (ins > sub ? sub : ins) : (del > sub ? sub : del);

					// Adjacent swap: the two source items equal the two target items in reverse
					// order.
					if (i > 1 && j > 1 && source[im2] == target[jm1] && source[im1] == target[j - 2])
						min = Math.Min(min, dMinus2[im2] + cost);

					dCurrent[i] = min;
					if (min < minDistance) { minDistance = min; }
					im1++;
					im2++;
				}
				jm1++;
				// Stops early once no cell of this row is within threshold.
				if (minDistance > threshold) { return int.MaxValue; }
			}

			int result = dCurrent[maxi];
			return (result > threshold) ? int.MaxValue : result;
		}
	};

    /// <summary>
    /// Root object for JsonUtility, which reads the FAQ list from its faqs field.
    /// </summary>
    public class FAQSerializer
    {
        public List<FAQ> faqs = new List<FAQ>();
    }
}
