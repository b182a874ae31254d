/*
 * Reads the whole "data" text resource and parses it with JsonUtility into an FAQSerializer, whose
 * faqs list Selector loads; JsonUtility needs that object around the array.
 */
using System.IO;
using UnityEngine;

namespace SentenceSelector
{
    public class DataManager
    {
        public DataManager() { }

        public static FAQSerializer GetFAQList()
        {
            var mytxtData = Resources.Load<TextAsset>("data");
            StreamReader sr = new StreamReader(new MemoryStream(mytxtData.bytes));
            string str = string.Empty;
            using (sr)
            {
                // Read the stream to a string.
                str = sr.ReadToEnd();
            }

            return JsonUtility.FromJson<FAQSerializer>(str);
        }
    }
}
