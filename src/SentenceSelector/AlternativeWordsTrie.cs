/*
 * Character trie node for synonym lookup: each node maps the next character to a child and lists,
 * once each, the master keys whose synonyms pass through it; a '$' child marks where a synonym
 * ends.
 */
using System.Collections.Generic;


namespace SentenceSelector
{
    internal class AlternativeWordsTrie
    {
        private char letter;

		private Dictionary<char, AlternativeWordsTrie> nextChar = new Dictionary <char, AlternativeWordsTrie> ();

        private List<string> MasterWordList = new List<string>();

        public AlternativeWordsTrie(char ch)
		{
			this.letter = ch;
		}

		public AlternativeWordsTrie Find(char ch)
		{
			return nextChar.ContainsKey(ch) ? nextChar[ch] : null;
		}

		/// <summary>
		/// Creates the child on first use and tags it, so every node along a synonym's path gets
		/// its key.
		/// </summary>
		public AlternativeWordsTrie AddChar(char ch, string masterKey)
		{

			if (!nextChar.ContainsKey(ch))
			{
				nextChar[ch] = new AlternativeWordsTrie(ch);
            }

            nextChar[ch].AddMasterWord(masterKey);
			return nextChar[ch];
		}

        public void AddMasterWord(string masterkeyword)
        {
            if (!MasterWordList.Exists(x=> x == masterkeyword))
            {
                MasterWordList.Add(masterkeyword);
            }
        }

        public List<string> GetMasterWordList()
        {
            return MasterWordList;
        }
	}
}
