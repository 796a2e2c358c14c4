/*
 * Holds one conversation line's text plus links onward, either a single next line or a set of
 * player choices, depending on which constructor runs.
 */
using UnityEngine;
using TMPro;

namespace ConversationSystem0 
{
    public class Line
    {
        public string line;
        public Line nextLine;
        /// <summary>
        /// Stays null unless the array constructor was used.
        /// </summary>
        public Line[] playerNextLine;

        public Line(string s)
        {
            line = s;
        }
        public Line(string s, Line next)
        {
            line = s;
            nextLine = next;
        }
        public Line(string s, Line[] next)
        {
            line = s;
            playerNextLine = next;
        }
    }
}
