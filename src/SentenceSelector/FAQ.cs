/*
 * Serializable FAQ record from the JSON data: phrasings in Questions share one Answer, QID keys
 * it, Level1–Level4 hold scoring keywords, and IsFAQ with Heading groups it for help.
 */
using System.Collections.Generic;

namespace SentenceSelector
{
    [System.Serializable]
    public class FAQ
	{
		public bool IsFAQ = false;
		public List<string> Questions = new List<string>();
		public string Answer = string.Empty;
		public List<string> Level1 = new List<string>();
		public List<string> Level2 = new List<string>();
		public List<string> Level3 = new List<string>();
		public List<string> Level4 = new List<string>();
		public string Heading = string.Empty;
		public string QID = string.Empty;
	}
}
