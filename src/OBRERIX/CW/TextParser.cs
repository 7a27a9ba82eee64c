/*
 * Expands {number} markers in two steps. IDtoString looks up one name per marker in the order they
 * appear, and StringToFormat writes that list back into the markers in the same order, so a list
 * built once can be applied to the text. CuttingWord splits text into pieces of a fixed length.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace OBRERIX.CW
{
    /// <summary>
    /// 文字替換。文字中的 {編號} 換成名字，編號的意義與 TalkData 說話者編號相同：
    /// {0} 是玩家名字，{8888} 是目前交談的 NPC (m_iOpenWuxiaID)，其他編號是 StringData 類型 1 的
    /// NPC 名字。例如 "{0}向{12}行禮。" 會變成 "小明向王大哥行禮。"。
    /// </summary>
    public static class TextParser
    {
        /// <summary>
        /// Only digits inside braces match, so markers such as {a} or {-1} are never touched.
        /// </summary>
        private static readonly Regex m_IDRegex = new Regex(@"\{(\d+)\}");

        /// <summary>
        /// 依出現順序取得文字中每個 {編號} 的名字，沒有編號時回傳 null。
        /// </summary>
        public static List<string> IDtoString(string strText)
        {
            MatchCollection matches = m_IDRegex.Matches(strText);
            if (matches.Count == 0)
                return null;

            List<string> nameList = new List<string>();
            foreach (Match match in matches)
            {
                int iID = int.Parse(match.Groups[1].Value);
                if (iID == 0)
                {
                    nameList.Add(PlayerStatus.m_Instance.m_strName);
                }
                else if (iID == 8888)
                {
                    nameList.Add(Game.StringData.GetWord(1, PlayerStatus.m_Instance.m_iOpenWuxiaID));
                }
                else
                {
                    nameList.Add(Game.StringData.GetWord(1, iID));
                }
            }
            return nameList;
        }

        /// <summary>
        /// 把 nameList 依序放進文字中的 {編號}；nameList 為 null 時文字不變。
        /// </summary>
        public static string StringToFormat(string strText, List<string> nameList)
        {
            if (nameList == null)
                return strText;

            int iIndex = 0;
            // The counter moves only on a replacement, so names fill the markers in order and the
            // rest stay as written once the list runs out: '{0} and {5} and {7}' with two names
            // keeps '{7}'.
            return m_IDRegex.Replace(strText, match => iIndex < nameList.Count ? nameList[iIndex++] : match.Value);
        }

        /// <summary>
        /// 把文字切成每段最多 iLength 個字，最後一段可較短；空字串得到空清單。
        /// </summary>
        public static List<string> CuttingWord(string strText, int iLength)
        {
            List<string> wordList = new List<string>();
            for (int i = 0; i < strText.Length; i += iLength)
            {
                // Math.Min trims the last piece to what is left: 7 characters with iLength 3 give
                // 3, 3 and 1. iLength must be at least 1, since i moves on by it.
                wordList.Add(strText.Substring(i, System.Math.Min(iLength, strText.Length - i)));
            }
            return wordList;
        }
    }
}
