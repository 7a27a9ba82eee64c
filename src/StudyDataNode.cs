/*
 * Records a book ID with two integer time counters.
 */
using UnityEngine;

public class StudyDataNode
{
    public int m_iBookID;
    public int m_iStudyTime;
    public int m_iMaxTime;
}
