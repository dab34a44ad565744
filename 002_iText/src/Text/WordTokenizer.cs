/*
 * Splits text into word tokens with a regular expression and returns them one at a time, each with
 * its character offset in the text. Next returns null once every match has been used, or at once
 * when the input was null.
 */
using System;
using System.Text.RegularExpressions;
using log4net;

namespace iText.Text {
    /// <summary>
    /// Summary description for WordTokenizer.
    /// </summary>
    public sealed class WordTokenizer : StringTokenizer {
        /// <summary>
        /// Matches runs of word characters other than digits and underscores, so "abc123def_x"
        /// yields the tokens "abc", "def" and "x".
        /// </summary>
        private Regex    re    = new Regex("[^\\d\\W\\-_]+");
        private MatchCollection mc = null;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private int i=0;
        public WordTokenizer(String input) {
            if(input != null) {
                mc= re.Matches(input);
            } else {
                log.Info("Cannot tokenize empty text");
            }
        }
        public override Token Next() {    
            Token token = null;                        
            if(mc != null && i < mc.Count) {
                String word = mc[i].Value;
                if(word!="") {
                    token = new Token(word, mc[i].Index);
                }
                ++i;
            }                
            return token;
        }
    }
}
