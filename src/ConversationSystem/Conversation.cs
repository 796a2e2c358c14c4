using System.Collections.Generic;

namespace ConversationSystem
{
    /// <summary>
    /// One conversation of a script, parsed from the text between two '~' (the format is in the README):
    /// its name on the first line, then its segments, each headed "# number" ("# number fork" for a fork),
    /// holding dialogue lines and "> next", or the two choices "A > next" and "B > next".
    /// </summary>
    public class Conversation
    {
        public string name = "";
        public List<Segment> segments = new List<Segment>();
        public Dictionary<string, int> segmentDictionary = new Dictionary<string, int>();   //segment number -> index in segments

        public Conversation(string text)
        {
            Segment seg = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line == "") continue;
                if (name == "")
                {
                    name = line;
                }
                else if (line.StartsWith("#"))
                {
                    string[] head = line.Substring(1).Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                    seg = new Segment();
                    if (head.Length > 1 && head[1] == "fork")
                    {
                        seg.type = Segment.typeVar.fork;
                        seg.choices = new Choice[] { new Choice(), new Choice() };
                    }
                    segmentDictionary.Add(head[0], segments.Count);
                    segments.Add(seg);
                }
                else if (line.StartsWith(">"))
                {
                    seg.next = line.Substring(1).Trim();
                }
                else if (seg.type == Segment.typeVar.fork)
                {
                    seg.choices[line.StartsWith("A") ? 0 : 1].next = line.Substring(line.IndexOf('>') + 1).Trim();
                }
                else
                {
                    seg.dialogue.Add(new SpeechLine { text = line });
                }
            }
        }
    }
}
