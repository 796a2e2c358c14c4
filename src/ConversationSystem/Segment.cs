using System.Collections.Generic;

namespace ConversationSystem
{
    /// <summary>
    /// A piece of a conversation: lines of dialogue shown one by one, or a fork that waits for choice A or B.
    /// next is "End" or the number of the segment that follows; a fork takes it from the choice made.
    /// </summary>
    public class Segment
    {
        public enum typeVar { line, fork }

        public typeVar type;
        public List<SpeechLine> dialogue = new List<SpeechLine>();
        public Choice[] choices;
        public string next;
    }

    public class SpeechLine
    {
        public string text;
        public string audiofilename;    //voice clip to load from Resources; the scripts here set none
    }

    public class Choice
    {
        public string next;
    }
}
