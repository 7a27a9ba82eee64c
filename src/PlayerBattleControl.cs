using UnityEngine;

using OBRERIX.CW;
using OBRERIX.CW.UI;

/// <summary>
/// Player side: effects face direction 0 and head color index 1 is reset after a hit.
/// </summary>
public class PlayerBattleControl : BattleBaseAttributes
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
        m_iDir = 0;

        base.ShowHitEffect();
    }

    /// <summary>
    /// 播放自己放技能特效
    /// </summary>
    public override void ShowEffect()
    {
        // 方向
        m_iDir = 0;

        // 設定目標技能方式
        m_UIBattle.SetTargetSuffer(false);

        base.ShowEffect();
    }

    /// <summary>
    /// 播放Atk自己特效
    /// </summary>
    /// <param name="strName">技能名稱</param>
    public override void AtkSelf(string strName)
    {
        // 方向
        m_iDir = 0;

        base.AtkSelf(strName);
    }

    /// <summary>
    /// 受到自己放技能特效
    /// </summary>
    public override void HitAtkSelf()
    {
        // 設定目標技能方式
        m_UIBattle.SetPlayerSuffer(true);

        // A self-cast ends the attack step right after the player's reaction is set.
        m_UIBattle.AtkEnd();
    }

    public override void HitEnd()
    {
        // 頭還原
        m_UIBattle.ReSetHeadColor(1);

        base.HitEnd();
    }
}
