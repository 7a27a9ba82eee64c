namespace OBRERIX.CW
{
    /// <summary>
    /// 結局編號 (EndData 的編號)，EndIndex_EndN 等於 N。
    /// </summary>
    public enum EndIndex
    {
        EndIndex_End1 = 1,
        EndIndex_End3 = 3,
        EndIndex_End6 = 6,
        EndIndex_End7 = 7,
        EndIndex_End9 = 9,
        EndIndex_End19 = 19,
        EndIndex_End20 = 20,
        EndIndex_End26 = 26,
    }
}
