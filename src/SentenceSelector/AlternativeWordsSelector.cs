/*
 * Rewrites a query by mapping synonyms to master words. The constructor reads key=synonym,synonym
 * lines from the "alternatewords" text resource into AlternateWords, then builds a character trie
 * from every synonym. FindMatchingSentence walks each query word through that trie, extending
 * across following words for phrase synonyms, and replaces whole-word matches with the first
 * master key. Words added later through AddMasterWord go only into AlternateWords, since
 * createTrie runs only in the constructor. They then count as known words that are neither
 * replaced nor removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SentenceSelector
{

    internal class AlternateMatchResult
    {
        public float MatchPercentage;

        public MatchStatus Status = MatchStatus.NoMatch;
        /// <summary>
        /// Trie node where the last walk ended; a phrase search resumes from it with the next word.
        /// </summary>
        public AlternativeWordsTrie lastMatched;
        public List<string> MatchedWord = new List<string>();

        public string Result = string.Empty;
    }

	internal class AlternativeWordsSelector
	{
		StreamReader sr;
	
		AlternativeWordsTrie HeadTrie = new AlternativeWordsTrie(' ');

		Dictionary<string, string[]> AlternateWords = new Dictionary<string, string[]>();

		public AlternativeWordsSelector()
		{
            var mytxtData = Resources.Load<TextAsset>("alternatewords");
            sr = new StreamReader(new MemoryStream(mytxtData.bytes));

            GetAlternateWords();
			createTrie();
		}

		public void AddMasterWord(string key, string value)
		{
            key = key.ToLower();
            value = value.ToLower();

            if (string.IsNullOrEmpty(value.Trim()) && !AlternateWords.ContainsKey(key))
            {
                AlternateWords[key] = new string[0];
                return;
            }

			// Example: the line go=run,ride gives key go with synonyms run and ride; hyphens
			// become spaces, so a synonym can span words.
			string[] synonyms = value.Replace('-',' ').Split(new char[] { ',' });

			// A key listed again keeps its synonyms and gains the new ones, e.g. go=move then gives
			// run;ride;move.
			if (AlternateWords.ContainsKey(key))
			{
                List<string> list = new List<string>();
				list.AddRange(AlternateWords[key]);
				list.AddRange(synonyms);

				AlternateWords[key] = list.ToArray();
			}
			else
			{
				AlternateWords.Add(key, synonyms);
			}
		}

		void GetAlternateWords()
		{
			while (!sr.EndOfStream)
			{
				string line = sr.ReadLine();
				try

				{
					if (string.IsNullOrEmpty(line)) continue;

					// A line without '=' throws on the missing index and is logged and skipped;
					// text after a second '=' is dropped.
					string[] KeyValue = line.Split(new char[] { '=' });
					AddMasterWord(KeyValue[0], KeyValue[1]);
				}
				catch (Exception e) {
                    
                    Debug.LogError("Failed to add alternate words for line : " + line);
                    Debug.LogError(e.Message);
                }
			}
		}


		/// <summary>
		/// Creates the trie.
		/// </summary>
		private void createTrie()
		{
            foreach (var alternateWord in AlternateWords)
			{
                string Key = alternateWord.Key;
                string[] synonyms = alternateWord.Value;

                foreach (string val in synonyms)
				{
					// Punctuation becomes spaces and outer spaces are trimmed, while inner spaces
					// stay as trie characters, which is how multi-word synonyms are stored.
					string word = val.ToLower().Replace('?', ' ').Replace('/', ' ').Replace('.', ' ').Trim(new char[]{' '});
                    AlternativeWordsTrie trie = HeadTrie;

                    foreach (char ch in word.ToCharArray())
					{
						trie = trie.AddChar(ch, Key);
					}

                    //end of the trie for each synonym
					trie.AddChar('$', Key);
				}
			}
		}

		public AlternateMatchResult FindMatchingSentence(string str, bool removeUnknownWords)
		{
			string[] words = str.Split(new char[]{' '});


			AlternateMatchResult result = new AlternateMatchResult();
			result.Result = str;
			int c = 0;

			string word = string.Empty;
			string fullword = string.Empty;
			for(int i = 0; i < words.Length; i++)
			{
				if (string.IsNullOrEmpty(words[i].Trim()))
                {
                    continue;
                }


				result = CompareWords(words[i], HeadTrie);

				if (result.Status == MatchStatus.Matched)
                {
                    if (!AlternateWords.ContainsKey(words[i].Trim()))
                    {
                        Debug.Log("Replacing word '" + words[i] + "' with '" + result.MatchedWord[0] + "'");
                        // Whole words only, so replacing "in" leaves "login" as it is.
                        str = ReplaceWords(str, words[i].Trim(), result.MatchedWord[0]);
                    }
                }
				else if (result.Status == MatchStatus.MoreMatches)
				{
					// Example with login=log in,sign in: the word sign walks fully and has a space
					// child, so " in" is walked from that node, reaches '$', "sign in" is replaced
					// by login, and i moves onto in. If the phrase is not completed, its words
					// stay as they are.
					int j = 0;
                    do
                    {
                        if ((i + j) >= words.Length)
                        {
                            break;
                        }

                        fullword += words[i + j++] + " ";

						if ((i + j) >= words.Length)
						{
							break;
						}
						 
                        result = CompareWords(" " + words[i+j], result.lastMatched);
						if (result.Status == MatchStatus.Matched)
                        {
                            fullword += words[i + j];
                            word = result.MatchedWord[0];


							Debug.Log("Replacing word '" + fullword + "' with '" + result.MatchedWord[0] + "'");

							str = ReplaceWords(str, fullword.Trim(), word);

                            i = (i + j);

                        }
                    } while (result.Status == MatchStatus.MoreMatches && c < words.Length);

                    fullword = string.Empty;
				}
				else if (removeUnknownWords && !AlternateWords.ContainsKey(words[i].Trim()))
                {
                    // Reached by NoMatch and PartialMatch words; FAQ vocabulary survives because
                    // Selector.Load registers it as master keys.
                    Debug.Log("Replacing word '" + words[i] + "' with ''");

                    str = ReplaceWords(str, words[i].Trim(), string.Empty);
                }

			}

            // result was replaced word by word, so Status and MatchedWord describe only the last
            // word compared; Selector reads only Result.
            result.Result = str;
			return result;
		}

		private static string ReplaceWords(string str, string words, string replacement)
		{
			// Both borders must be a single space or a string end, so a word with attached
			// punctuation is not replaced.
			return Regex.Replace(str, "(?<=^| )" + Regex.Escape(words) + "(?= |$)", replacement);
		}

		private AlternateMatchResult CompareWords(string word, AlternativeWordsTrie start)
		{
            AlternativeWordsTrie headtrie = start;

            AlternateMatchResult result = new AlternateMatchResult();
			result.Status = MatchStatus.NoMatch;
            result.lastMatched = start;

			float count = 0;
			foreach(char ch in word.ToCharArray())
			{
				AlternativeWordsTrie next = headtrie.Find(ch);
				if (next == null) break;

				headtrie = next;
				count++;

			}

			// On a full walk a '$' child wins over a space child, so a word that is both a synonym
			// and a phrase start matches alone; with neither, the status stays NoMatch.
			if (count == word.Length)
			{
				AlternativeWordsTrie trie = headtrie.Find('$');
                AlternativeWordsTrie spaceChild = headtrie.Find(' ');
				if (trie != null)	
				{
					result.Status = MatchStatus.Matched;
					result.MatchedWord = trie.GetMasterWordList();
                    result.lastMatched = headtrie;
				}
				else if (spaceChild !=null)
				{
					result.Status = MatchStatus.MoreMatches;
					result.lastMatched = headtrie;
                }
			}
			else if(count == 0)
			{
				result.Status = MatchStatus.NoMatch;
			}
			else
			{
				result.Status = MatchStatus.PartialMatch;
			}


            return result;
		}
	}
}
