/*
 * Loads the MapData table once, when the type is first used through Singleton, and sorts its
 * tab-separated rows into four lists by the scene number in column 1. Each row becomes a
 * MapDataNode with a round number, six character and place pairs and three facility values.
 * GetMapDataNode picks a scene's list and returns the first node for a round. Nothing clears or
 * reloads the lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    public class MapDataManager : object
    {
        /// <summary>
        /// List 1 holds scene 0, list 2 scene 1, list 3 scene 2 and list 4 scene 3, each in file
        /// order.
        /// </summary>
        private List<MapDataNode> m_Map1DataNodeList = null;
        private List<MapDataNode> m_Map2DataNodeList = null;
        private List<MapDataNode> m_Map3DataNodeList = null;
        private List<MapDataNode> m_Map4DataNodeList = null;

        // get my instance of the class
        public static MapDataManager Singleton
        {
            get { return instance; }
        }

        // Explicit static constructor to tell C# compiler  
        // not to mark type as beforefieldinit  
        static MapDataManager()
        {
        }

        // an explicit default constructor  
        public MapDataManager()
        {
            m_Map1DataNodeList = new List<MapDataNode>();
            m_Map2DataNodeList = new List<MapDataNode>();

            m_Map3DataNodeList = new List<MapDataNode>();
            m_Map4DataNodeList = new List<MapDataNode>();

            LoadFile("MapData");
        }

        private void LoadFile(string assetName)
        {
            string[] rowData = Game.ExtractTextFile(assetName);
            if (rowData == null)
            {
                return;
            }

            // Blank lines and lines starting with '#' are skipped. Any other line needs at least
            // 17 tab-separated columns, or indexing throws and the row is logged and dropped.
            foreach (string cur in rowData)
            {
                if (string.IsNullOrEmpty(cur)) continue;
                if (cur[0] == '#') continue;

                try
                {
                    string[] BaseData = cur.Split('\t');
                    MapDataNode newNode = new MapDataNode();

                    newNode.m_iRound = int.Parse(BaseData[0]);
                    // Columns 2 to 13 alternate character then place, so the k-th character added
                    // pairs with the k-th place. For example, columns 4 and 5 form the second
                    // pair.
                    newNode.m_CharacterList.Add(int.Parse(BaseData[2]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[3]));

                    newNode.m_CharacterList.Add(int.Parse(BaseData[4]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[5]));

                    newNode.m_CharacterList.Add(int.Parse(BaseData[6]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[7]));

                    newNode.m_CharacterList.Add(int.Parse(BaseData[8]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[9]));

                    newNode.m_CharacterList.Add(int.Parse(BaseData[10]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[11]));

                    newNode.m_CharacterList.Add(int.Parse(BaseData[12]));
                    newNode.m_PlaceList.Add(int.Parse(BaseData[13]));

                    newNode.m_iFacility1 = int.Parse(BaseData[14]);
                    newNode.m_iFacility2 = int.Parse(BaseData[15]);
                    newNode.m_iFacility3 = int.Parse(BaseData[16]);

                    // The scene is read last, so a row that fails on an earlier column is never
                    // stored. A scene outside 0 to 3 raises no error, and the row is simply not
                    // kept.
                    int iScene = int.Parse(BaseData[1]);

                    if (iScene == 0)
                    {
                        this.m_Map1DataNodeList.Add(newNode);
                    }
                    else if (iScene == 1)
                    {
                        this.m_Map2DataNodeList.Add(newNode);
                    }
                    else if (iScene == 2)
                    {
                        this.m_Map3DataNodeList.Add(newNode);
                    }
                    else if (iScene == 3)
                    {
                        this.m_Map4DataNodeList.Add(newNode);
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("解析 " + assetName + " 時發生錯誤 : " + cur);
                }
            }
        }

        /// <summary>
        /// iIndex must be 0 to 3, since any other value leaves foundList null and reading Count
        /// throws. A scene with no row for iRound returns null. If two rows share a round, the
        /// earlier one in the file wins.
        /// </summary>
        public MapDataNode GetMapDataNode(int iIndex, int iRound)
        {
            List<MapDataNode> foundList = null;

            if (iIndex == 0)
            {
                foundList = this.m_Map1DataNodeList;
            }
            else if (iIndex == 1)
            {
                foundList = this.m_Map2DataNodeList;
            }
            else if (iIndex == 2)
            {
                foundList = this.m_Map3DataNodeList;
            }
            else if (iIndex == 3)
            {
                foundList = this.m_Map4DataNodeList;
            }

            for(int i=0;i< foundList.Count; ++i)
            {
                if (iRound == foundList[i].m_iRound)
                {
                    return foundList[i];
                }
            }

            return null;
        }

        static readonly MapDataManager instance = new MapDataManager();
    }
}
