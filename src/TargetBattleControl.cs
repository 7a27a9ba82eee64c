using UnityEngine;

using OBRERIX.CW;
using OBRERIX.CW.UI;

/// <summary>
/// Opponent side: effects are turned 180 degrees and head color index 0 is reset after a hit.
/// </summary>
public class TargetBattleControl : BattleBaseAttributes
{
    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 播放被攻擊特效
    /// </summary>
    public override void ShowHitEffect()
    {
        // 方向
        m_iDir = 1;

        base.ShowHitEffect();
    }

    /// <summary>
    /// 播放自己放技能特效
    /// </summary>
    public override void ShowEffect()
    {
        // 方向
        m_iDir = 1;

        // 設定目標技能方式
        m_UIBattle.SetPlayerSuffer(false);

        base.ShowEffect();
    }

    /// <summary>
    /// 播放Atk自己特效
    /// </summary>
    /// <param name="strName">技能名稱</param>
    public override void AtkSelf(string strName)
    {
        // 方向
        m_iDir = 1;

        base.AtkSelf(strName);
    }

    /// <summary>
    /// 受到自己放技能特效
    /// </summary>
    public override void HitAtkSelf()
    {
        // 設定目標技能方式
        m_UIBattle.SetTargetSuffer(true);

        // Ends the attack step once the opponent's self-cast has set its own reaction.
        m_UIBattle.AtkEnd();
    }

    public override void HitEnd()
    {
        // 頭還原
        m_UIBattle.ReSetHeadColor(0);

        base.HitEnd();
    }
}
