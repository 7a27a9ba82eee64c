/*
 * Two field-only holders with no behaviour: one pairs an initially false flag with a data
 * reference, the other groups two integer indices with UI references.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class SelectTalentDataNode
    {
        public bool m_bUse = false;
        public TalentDataNode m_TalentDataNode;
    }

    public class TalentObjNode
    {
        public int m_iIndex;
        public int m_iTalentIndex;

        public Control m_TalentRow;

        public Control m_SelectBox;
        public UILabel m_LabelTalentName;
        public Control m_TalentImage;

    }
}
