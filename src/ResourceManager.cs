/*
 * Static helpers that load assets by name from bundles held on Game and cast the result, so each
 * returns null when the name is missing or the asset has another type. Character skeletons come
 * from g_CharacterBundle, effect prefabs from g_EffectsBundle and every texture from
 * g_GameTextureBundle.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using OBRERIX.CW;

public class ResourceManager 
{
    public static bool _usePatchData = false;    

    public static SkeletonDataAsset LoadCharacter(string strID)
    {
        // The asset name is the ID plus a suffix, e.g. "7" gives "7_SkeletonData".
        return Game.g_CharacterBundle.LoadAsset(strID + "_SkeletonData") as SkeletonDataAsset;
    }    
    public static GameObject LoadEffect(string strName)
    {
        return Game.g_EffectsBundle.LoadAsset(strName) as GameObject;
    }
    public static Texture LoadItemTexture(int iID)
    {
        string strItem = string.Empty;
        // E.g. ID 12 loads "Item12".
        strItem = "Item" + iID.ToString();
        return Game.g_GameTextureBundle.LoadAsset(strItem) as Texture;
    }
    public static Texture LoadBattleTexture(string strName)
    {
        return Game.g_GameTextureBundle.LoadAsset(strName) as Texture;
    }
    public static Texture LoadTalentTexture(float fID)
    {
        string strItem = string.Empty;
        // The float is formatted with ToString, so 3 gives "Talent3" and 2.5 gives "Talent2.5"
        // where the culture uses a dot.
        strItem = "Talent" + fID.ToString();
        return Game.g_GameTextureBundle.LoadAsset(strItem) as Texture;
    }
    public static Texture LoadWugongTexture(string strID)
    {
        string strItem = string.Empty;
        // E.g. "3" loads "Wugong3".
        strItem = "Wugong" + strID;
        return Game.g_GameTextureBundle.LoadAsset(strItem) as Texture;
    }
    public static Texture LoadUserHeadTexture(string strID)
    {
        // This and the loaders below take the full asset name with no prefix.
        return Game.g_GameTextureBundle.LoadAsset(strID) as Texture;
    }
    public static Texture LoadEndTexture(string strID)
    {
        return Game.g_GameTextureBundle.LoadAsset(strID) as Texture;
    }
    public static Texture LoadSaveLoadTexture(string strID)
    {
        return Game.g_GameTextureBundle.LoadAsset(strID) as Texture;
    }    
    public static Texture LoadMapTexture(string strID)
    {
        return Game.g_GameTextureBundle.LoadAsset(strID) as Texture;
    }
    public static Texture LoadTeachingTexture(string strID)
    {
        return Game.g_GameTextureBundle.LoadAsset(strID) as Texture;
    }
}
