/*
 * Loads question rows once into a public list, each with a message and four buttons paired with
 * answer type numbers. There is no lookup method, so callers read m_QuestionDataNodeList directly,
 * in file order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// m_BtnWordList[k] and m_AnswerTypeList[k] describe the same button, for k from 0 to 3.
    /// </summary>
    public class QuestionDataNode : object
    {
        public int m_iID = 0;
        public string m_strQuestionMsg;
        public List<string> m_BtnWordList = null;
        public List<int> m_AnswerTypeList = null;
        
        public QuestionDataNode()
        {
            this.m_BtnWordList = new List<string>();
            this.m_AnswerTypeList = new List<int>();
        }
    }

    public class QuestionDataManager : object
    {
        public List<QuestionDataNode> m_QuestionDataNodeList = null;

        // get my instance of the class
        public static QuestionDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static QuestionDataManager()
        {
        }

        // an explicit default constructor  
        public QuestionDataManager()
        {
            this.m_QuestionDataNodeList = new List<QuestionDataNode>();
            
            LoadFile("QuestionData");
        }        

        private void LoadFile(string assetName)
        {
            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            foreach (string cur in rowData)
            {
                // Skips blank and '#' lines. A row needs 10 columns, or it is logged and dropped.
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');                    
                    QuestionDataNode newNode = new QuestionDataNode();                    

                    newNode.m_iID = int.Parse(BaseData[0]);
                    // The message and button texts are stored as read, with no <br> conversion and
                    // no language-specific table.
                    newNode.m_strQuestionMsg = BaseData[1];

                    // Columns 2 to 9 alternate text then type. For example, columns 6 and 7 become
                    // index 2 of both lists.
                    newNode.m_BtnWordList.Add(BaseData[2]);
                    newNode.m_AnswerTypeList.Add(int.Parse(BaseData[3]));
                    newNode.m_BtnWordList.Add(BaseData[4]);
                    newNode.m_AnswerTypeList.Add(int.Parse(BaseData[5]));
                    newNode.m_BtnWordList.Add(BaseData[6]);
                    newNode.m_AnswerTypeList.Add(int.Parse(BaseData[7]));
                    newNode.m_BtnWordList.Add(BaseData[8]);
                    newNode.m_AnswerTypeList.Add(int.Parse(BaseData[9]));

                    // Added only after all ten columns parse, so each stored node starts with four
                    // entries in each list.
                    this.m_QuestionDataNodeList.Add(newNode);
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        static readonly QuestionDataManager instance = new QuestionDataManager();
    }
}
