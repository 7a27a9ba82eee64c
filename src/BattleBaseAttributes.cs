/*
 * Drives one battle character's attack, hit, miss and debuff visuals. Calls set Animator bools and
 * show effects, storing an end time, and Update closes each timed phase once Time.time reaches it.
 * Effect objects are loaded through ResourceManager.LoadEffect, instantiated once, kept in
 * m_EffectList or m_DeBuffEffectList, and reused when an inactive copy of the same name exists.
 * Each effect shown also plays the same-named sound through AudioSourceController. Attack,
 * self-cast and hit effects share go_Effect and m_fEffectEndTime, so a new one started before the
 * last ends takes over its object reference and timer; endings are reported to UIBattle through
 * AtkEnd and SufferAtkEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class BattleBaseAttributes : MonoBehaviour
{
    public Animator m_Animator;
    [HideInInspector]
    public string m_strEffectName;                                        // 技能名稱
    [HideInInspector]
    public List<GameObject> m_EffectList;                           // 技能清單
    [HideInInspector]
    public System.Collections.Generic.List<DeBuffEffectNode> m_DeBuffEffectList;         // 負面特效清單
    [HideInInspector]
    public GameObject go_Effect;                                         // 技能物件
    /// <summary>
    /// Read by FX when placing an effect: 0 leaves it unrotated, any other value turns it 180
    /// degrees around Y.
    /// </summary>
    [HideInInspector]
    public int m_iDir = 0;
    [HideInInspector]
    public bool m_bShowEffect = false;                                    // 是否秀出技能
    [HideInInspector]
    public bool m_bMove = false;                                          // 是否要執行移動攻擊
    [HideInInspector]
    public bool m_bHit = false;                                           // 被攻擊是否打中
    [HideInInspector]
    public bool m_bShowHitEffect = false;                                 // 被攻擊是否要秀出特效 
    /// <summary>
    /// Shared by ShowEffect, ShowAtkSelfEffect, ShowHitEffect and ShowReBloodEffect; Update
    /// compares Time.time with it for whichever of their flags is set.
    /// </summary>
    [HideInInspector]
    public float m_fEffectEndTime = 0.0f;                                 // 技能到期時間
    [HideInInspector]
    public bool m_bShowAtkSelfEffect = false;                             // 是否秀出自己放技能的特效
    [HideInInspector]
    public UIBattle m_UIBattle;

    /// <summary>
    /// Time at which Update swaps MissA for MissB; only checked while m_bMiss is true.
    /// </summary>
    [HideInInspector]
    public float m_fMissTime = 0.0f;
    [HideInInspector]
    public bool m_bMiss = false;
    [HideInInspector]
    public bool m_bMissAni = false;

    [HideInInspector]
    public bool m_bShowDebuffEffect = false;                              // 是否秀出Debuff特效
    [HideInInspector]
    public float m_fDebuffEffectTime = 0.0f;

    /// <summary>
    /// Set by AtkSelf; SetSufferAni uses it to choose a fixed 0.2 second miss delay, and HitEnd and
    /// MissEnd clear it.
    /// </summary>
    public bool m_bSelf;

    // Use this for initialization
    public virtual void Awake()
    {
        // 取得介接
        m_UIBattle = Game.UI.Get<UIBattle>();

        // 初始化
        m_EffectList = new System.Collections.Generic.List<GameObject>();
        // FX, DeBuffFX, ClearEffect and Update index these lists, so Awake must have run before
        // any of them.
        m_DeBuffEffectList = new List<DeBuffEffectNode>();
        // Replaces any Animator assigned in the inspector with the one on this object.
        m_Animator = GetComponent<Animator>();
    }

    // Use this for initialization
    public virtual void Start()
    {

    }

    /// <summary>
    /// 清除所有特效
    /// </summary>
    public void ClearEffect()
    {
        // Destroys every cached attack or hit effect; debuff effects in m_DeBuffEffectList are
        // left alone.
        for(int i=0;i< m_EffectList.Count; i++)
        {
            GameObject.Destroy(m_EffectList[i]);
            m_EffectList[i] = null;
        }
        m_EffectList.Clear();

        // Runs after the instances are destroyed so Unity can free assets nothing references any
        // more.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 播放Attack
    /// </summary>
    /// <param name="strtName">技能名稱</param>
    public virtual void Atk(string strtName)
    {
        // Rebind returns the Animator to its default state so bools left by an earlier action do
        // not mix with Atk1A.
        m_Animator.Rebind();
        m_Animator.SetBool("Atk1A", true);

        // An empty name falls back to the normal attack effect "skill4". Atk does not show the
        // effect itself; it only marks a moving attack.
        if(strtName.Equals(string.Empty))
        {
            // 給定普通攻擊
            m_strEffectName = "skill4";
        }
        else
        {
            m_strEffectName = strtName;
        }
            
        m_bMove = true;
    }

    /// <summary>
    /// 播放Atk自己特效
    /// </summary>
    /// <param name="strName">技能名稱</param>
    public virtual void AtkSelf(string strName)
    {
        // 自己
        m_bSelf = true;

        // 特效
        m_strEffectName = strName;

        // Same empty-name fallback as Atk, applied after the name is stored.
        if (m_strEffectName.Equals(string.Empty))
        {
            m_strEffectName = "skill4";
        }

        ShowAtkSelfEffect();
    }

    public virtual void SkillAtk(KofuDataNode _KofuDataNode)
    {
        m_Animator.Rebind();

        // The effect name is built from the ID, e.g. m_iKofuID 12 gives "skill12".
        m_strEffectName = "skill" + _KofuDataNode.m_iKofuID.ToString();

        // A moving attack only starts Atk1A and sets m_bMove; the effect is not shown here. A
        // standing attack plays Atk2 and shows the effect at once.
        if (_KofuDataNode.m_bMoveAtk)
        {
            m_bMove = true;
            m_Animator.SetBool("Atk1A", true);
        }
        else
        {
            m_Animator.SetBool("Atk2", true);
            ShowEffect();
        }
    }

    /// <summary>
    /// 播放自己放技能特效
    /// </summary>
    public void ShowAtkSelfEffect()
    {
        // Missing effect data is logged and replaced by "skill4", whose node then supplies the
        // duration.
        EffectDataNode _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);
        if (_EffectDataNode == null)
        {
            Debug.LogError("抓不到特效資料 " + m_strEffectName);

            // 給定普通攻擊
            m_strEffectName = "skill4";
            _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);
        }

        FX(m_strEffectName);

        // E.g. at Time.time 10 with m_fEffectTime 1.5, Update hides the effect and calls
        // HitAtkSelf once Time.time reaches 11.5.
        m_fEffectEndTime = Time.time + _EffectDataNode.m_fEffectTime;
        m_bShowAtkSelfEffect = true;
    }

    /// <summary>
    /// 播放技能特效
    /// </summary>
    public virtual void ShowEffect()
    {
        // Same lookup and "skill4" fallback as ShowAtkSelfEffect.
        EffectDataNode _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);
        if (_EffectDataNode == null)
        {
            Debug.LogError("抓不到特效資料 " + m_strEffectName);

            // 給定普通攻擊
            m_strEffectName = "skill4";
            _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);
        }

        FX(m_strEffectName);

        m_fEffectEndTime = Time.time + _EffectDataNode.m_fEffectTime;
        // When the time runs out, Update either switches Atk1A to Atk1B (moving attack) or calls
        // AtkEnd.
        m_bShowEffect = true;
    }

    /// <summary>
    /// 播放重新吐血特效
    /// </summary>
    public virtual void ShowReBloodEffect()
    {
        // Always uses the "skill1" data and plays the effect named in that node rather than
        // m_strEffectName; it sets m_bShowEffect, so its end goes through the attack path in
        // Update.
        EffectDataNode _EffectDataNode = Game.EffectData.GetEffectDataNode("skill1");

        FX(_EffectDataNode.m_strEffectName);

        m_fEffectEndTime = Time.time + _EffectDataNode.m_fEffectTime;
        m_bShowEffect = true;
    }

    /// <summary>
    /// 播放被攻擊特效
    /// </summary>
    public virtual void ShowHitEffect()
    {
        //抓不到特效
        EffectDataNode _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);

        // Unknown hit effects fall back to "hit100" without logging.
        if (_EffectDataNode == null)
        {
            // 給定普通攻擊
            m_strEffectName = "hit100";
            _EffectDataNode = Game.EffectData.GetEffectDataNode(m_strEffectName);
        }

        FX(m_strEffectName);
        m_fEffectEndTime = Time.time + _EffectDataNode.m_fEffectTime;
        m_bShowHitEffect = true;
    }

    /// <summary>
    /// 攻擊移動結束
    /// </summary>
    public virtual void AtkMoveEnd()
    {
        m_bMove = false;
        m_Animator.SetBool("Atk1B", false);
        m_Animator.SetBool("Idle", true);

        // Looks UIBattle up again instead of using the m_UIBattle cached in Awake.
        Game.UI.Get<UIBattle>().AtkEnd();
    }

    /// <summary>
    /// 攻擊不移動結束
    /// </summary>
    public virtual void AtkNotMoveEnd()
    {
        m_Animator.SetBool("Atk2", false);
        m_Animator.SetBool("Idle", true);
    }


    /// <summary>
    /// 設定受創動畫
    /// </summary>
    public virtual void SetSufferAni(string strName, string strAtkEffectName)
    {
        // m_bHit must be set before this call; it chooses between the hit and miss branches.
        m_Animator.Rebind();

        if (m_bHit)
        {
            m_Animator.SetBool("Hit", true);

            m_strEffectName = strName;
            // With an empty name the Hit animation plays with no effect, so m_bShowHitEffect stays
            // false and Update never clears m_bHit.
            if (!m_strEffectName.Equals(string.Empty))
            {
                ShowHitEffect();
            }
        }
        else
        {
            m_Animator.SetBool("MissA", true);
            if (!m_bSelf)
            {
                // The miss pose waits as long as the attacker's effect, e.g. an effect time of 0.8
                // puts MissB 0.8 seconds from now; a self-cast waits a fixed 0.2 seconds.
                m_fMissTime = Time.time + Game.EffectData.GetEffectTime(strAtkEffectName);
            }
            else
            {
                m_fMissTime = Time.time + 0.2f;
            }
            m_bMiss = true;
            
        }
    }

    /// <summary>
    /// 受創動畫結束
    /// </summary>
    public virtual void HitEnd()
    {
        m_Animator.SetBool("Hit", false);
        m_Animator.SetBool("Idle", true);

        if (m_bSelf)
        {
            m_bSelf = false;
        }

        // Reports the end of taking the attack after the Hit bool is cleared.
        m_UIBattle.SufferAtkEnd();
    }

    public virtual void HitAtkSelf()
    {

    }

    public void MissEnd()
    {
        m_Animator.SetBool("MissB", false);
        m_Animator.SetBool("Idle", true);

        // Cleared here and reset nowhere else in this class.
        m_bMissAni = false;

        if (m_bSelf)
        {
            m_bSelf = false;
        }

        m_UIBattle.SufferAtkEnd();
    }

    /// <summary>
    /// 顯示Debuff特效
    /// </summary>
    /// <param name="iType">Debuff種類</param>
    public void ShowDebuffEffect(int iType)
    {
        // Maps debuff types to effects: 1 to "skill55", 2 to "skill56", 3 to "skill58", 4 to
        // "skill54", 5 to "skill57". Any other value leaves "skill" and is passed on unchanged.
        string strEffectName = "skill";
        if (iType == 1)
        {
            strEffectName += "55";
        }
        else if (iType == 2)
        {
            strEffectName += "56";
        }
        else if (iType == 3)
        {
            strEffectName += "58";
        }
        else if (iType == 4)
        {
            strEffectName += "54";
        }
        else if (iType == 5)
        {
            strEffectName += "57";
        }

        m_bShowDebuffEffect = true;
        // Set before DeBuffFX so the node it picks or creates receives this end time.
        m_fDebuffEffectTime = Time.time + Game.EffectData.GetEffectTime(strEffectName);
        DeBuffFX(strEffectName);
    }

    // Debuff特效
    public void DeBuffFX(string strMsg)
    {
        DeBuffEffectNode TempSkillGo = null;

        // Only the text before the first newline is used as the effect name.
        int iIndex = strMsg.IndexOf("\n");
        if (iIndex > -1)
        {
            strMsg = strMsg.Substring(0, iIndex);
        }

        for (int i = 0; i < m_DeBuffEffectList.Count; i++)
        {
            // Only an inactive copy is reused; the same debuff shown twice before the first ends
            // gets a second instance.
            if (m_DeBuffEffectList[i].m_DeBuffEffect.name.Equals(strMsg) && m_DeBuffEffectList[i].m_DeBuffEffect.activeSelf == false)
            {
                TempSkillGo = m_DeBuffEffectList[i];
                break;
            }
        }
        if (TempSkillGo == null)
        {
            GameObject _DeBuffEffectGO = ResourceManager.LoadEffect(strMsg);
            if (_DeBuffEffectGO == null)
            {
                Debug.LogError("抓不到特效 " + strMsg);
                return;
            }

            TempSkillGo = new DeBuffEffectNode();
            TempSkillGo.m_DeBuffEffect = GameObject.Instantiate(_DeBuffEffectGO, Vector3.zero, Quaternion.identity);
            // Instantiate names the copy after the prefab with "(Clone)" added; restoring the
            // prefab name lets the lookup above and the sound lookup find it.
            TempSkillGo.m_DeBuffEffect.name = _DeBuffEffectGO.name;


            m_DeBuffEffectList.Add(TempSkillGo);
        }

        // 時間
        TempSkillGo.m_fEffectTime = m_fDebuffEffectTime;

        // Attached to this character at its origin, unrotated, at unit scale.
        TempSkillGo.m_DeBuffEffect.gameObject.transform.parent = gameObject.transform;
        TempSkillGo.m_DeBuffEffect.gameObject.transform.localPosition = Vector3.zero;
        TempSkillGo.m_DeBuffEffect.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        TempSkillGo.m_DeBuffEffect.gameObject.transform.localScale = Vector3.one;
        TempSkillGo.m_DeBuffEffect.gameObject.SetActive(true);

        // Plays the sound of the same name; PlayEffectSource plays nothing when no such clip
        // exists.
        AudioSourceController.Singleton.PlayEffectSource(TempSkillGo.m_DeBuffEffect.name);
    }

    public void FX(string strMsg)
    {
        // Cleared first, so after a failed load go_Effect stays null and Update has no effect to
        // hide.
        go_Effect = null;

        // Same newline cut as DeBuffFX.
        int iIndex = strMsg.IndexOf("\n");
        if (iIndex > -1)
        {
            strMsg = strMsg.Substring(0, iIndex);
        }

        for (int i = 0; i < m_EffectList.Count; i++)
        {
            // Reuses an inactive cached copy; an effect still active is left running and a new
            // instance is made.
            if (m_EffectList[i].name.Equals(strMsg) && m_EffectList[i].activeSelf == false)
            {
                go_Effect = m_EffectList[i];
                break;
            }
        }

        if (go_Effect == null)
        {
            GameObject _GameObject = ResourceManager.LoadEffect(strMsg);
            if (_GameObject == null)
            {
                Debug.LogError("抓不到特效 " + strMsg);
                return;
            }

            go_Effect = GameObject.Instantiate(_GameObject, Vector3.zero, Quaternion.identity);
            // Restores the prefab name, as in DeBuffFX, so later lookups and the sound match it.
            go_Effect.name = _GameObject.name;

            m_EffectList.Add(go_Effect);
        }

        go_Effect.transform.parent = gameObject.transform;
        go_Effect.transform.localPosition = Vector3.zero;

        // Facing comes from m_iDir, set before this call.
        if (m_iDir == 0)
            go_Effect.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        else
            go_Effect.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        
        go_Effect.transform.localScale = Vector3.one;
        go_Effect.SetActive(true);

        AudioSourceController.Singleton.PlayEffectSource(go_Effect.name);
    }

    /// <summary>
    /// 轉場特效
    /// </summary>
    public void ReBloodEffectCheck()
    {
        // Hides the current effect without touching any flag; a running timer in Update still ends
        // its phase.
        if (go_Effect != null)
        {
            if (go_Effect.activeSelf)
            {
                go_Effect.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // 有特效
        if (m_bShowEffect)
        {
            // 多少時間結束
            if (Time.time >= m_fEffectEndTime)
            {
                // The attack effect's time is over: hide it, then hand a moving attack on to
                // Atk1B, or report the end of a standing attack.
                m_bShowEffect = false;
                if (go_Effect != null) go_Effect.SetActive(false);

                if (m_bMove)
                {
                    m_Animator.SetBool("Atk1A", false);
                    m_Animator.SetBool("Atk1B", true);
                }
                else
                {
                    m_UIBattle.AtkEnd();
                }
            }
        }

        // 被攻擊
        if (m_bShowHitEffect)
        {
            // 多少時間結束
            if (Time.time >= m_fEffectEndTime)
            {
                // Clears m_bHit too, so the next SetSufferAni takes the miss branch unless a
                // caller sets it again.
                m_bShowHitEffect = false;
                m_bHit = false;
                if (go_Effect != null) go_Effect.SetActive(false);
            }
        }

        // 自己放特效
        if (m_bShowAtkSelfEffect)
        {
            // 多少時間結束
            if (Time.time >= m_fEffectEndTime)
            {
                m_bShowAtkSelfEffect = false;
                if (go_Effect != null) go_Effect.SetActive(false);

                // Virtual hook; the base version does nothing.
                HitAtkSelf();
            }
        }

        // 負面特效
        if (m_bShowDebuffEffect)
        {
            // Counts debuffs that are already inactive or expire this frame; the flag drops only
            // when all are. E.g. with three nodes and one still before its time, the count is 2
            // and checking goes on.
            int iCount = 0;
            for (int i = 0; i < m_DeBuffEffectList.Count; i++)
            {
                if (m_DeBuffEffectList[i].m_DeBuffEffect.activeSelf)
                {
                    if (Time.time >= m_DeBuffEffectList[i].m_fEffectTime)
                    {
                        m_DeBuffEffectList[i].m_DeBuffEffect.SetActive(false);
                        iCount++;
                    }
                }
                else
                {
                    iCount++;
                }
            }

            if (iCount == m_DeBuffEffectList.Count)
            {
                m_bShowDebuffEffect = false;
            }
        }

        // 被Miss
        if (Time.time >= m_fMissTime && m_bMiss)
        {
            // The miss delay has passed: switch from MissA to MissB.
            m_Animator.SetBool("MissA", false);
            m_Animator.SetBool("MissB", true);
            m_bMiss = false;
        }
    }
}
