/*
 * Cycles through serialized GraphicConfig themes, skipping any whose m_InvalidBallNames contains
 * the playing item's name. It applies the chosen theme's materials to every active pooled tile and
 * wall, and its colors to the camera and RenderSettings. The single-object SwitchTheme overloads
 * apply the current theme to one tile or wall. mCurrentConfig and mCurrentConfigIndex are shared
 * by GetNewConfig, SwitchTheme and IsThemeInvalid. It also turns the trail and motion blur on and
 * off around rounds.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using TallaFen.Tools.Shop;

[Serializable] 
public class GraphicConfig
{
  public Material m_TileMaterial;
  public Material m_NarrowTileMaterial;
  
  public Material m_AlternateWallMaterial;
  public Material m_ParallelWallMaterial;

  public Color m_FogColor;
  public Color m_AmbientEquatorColor;
  public Color m_SkyColor;

  public Color m_CameraColor;

  /// <summary>
  /// Item names this theme must not be shown with.
  /// </summary>
  public string[] m_InvalidBallNames;
}

public class SceneMgr : MonoBehaviour {
  private static SceneMgr _inst;
  public GraphicConfig[] m_GraphicConfigs;

  public Camera m_Camera;

  public static SceneMgr Inst { get { return _inst; } }

  public float m_BlurAmount = 0.8f;
  public MotionBlur m_BlurEffect;

  public void SwitchTheme()
  {
    mCurrentConfig = GetNewConfig();

    // Keeps advancing through the cyclic order while the theme excludes the current item.
    while (IsThemeInvalid(mCurrentConfig))
    {
      mCurrentConfig = GetNewConfig();
    }

    DoSwitchTheme();
  }

  public void SwitchTheme(Tile pTile)
  {
    if (mCurrentConfig != null)
    {
      // Does nothing until a theme has been chosen; a tile always gets m_TileMaterial here.
      UpdateMaterial(pTile, mCurrentConfig.m_TileMaterial);
    }
  }

  public void SwitchTheme(Obstacle pWall)
  {
    if (mCurrentConfig == null) return;

    Material pNewMaterial = pWall.m_WallType == WallType.Alternate ? mCurrentConfig.m_AlternateWallMaterial : mCurrentConfig.m_ParallelWallMaterial;

    UpdateMaterial(pWall, pNewMaterial);
  }

  public void SetBlurEnabled(bool pBlurEnabled)
  {
    // A blur amount of 0 turns the effect off.
    m_BlurEffect.blurAmount = pBlurEnabled ? m_BlurAmount : 0;
  }

  public void OnRoundStart()
  {
    // The trail is shown only for items unlocked with money.
    if (GameMgr.Inst.CurrentPlayingShopItem.UnlockType == ItemUnlockType.Money)
    {
      TrailMgr.Inst.ShowTrail();
    }
  }

  public void OnRoundFinished()
  {
    TrailMgr.Inst.HideTrail();

    SetBlurEnabled(false);
  }

  public void OnHeroChanged()
  {
    if (GameMgr.Inst.CurrentPlayingShopItem == null)
      return;

    // Changes the theme only if the current one excludes the new hero.
    if (IsThemeInvalid(mCurrentConfig))
    {
      SwitchTheme();
    }
  }

  private bool IsThemeInvalid(GraphicConfig pConfig)
  {
    // A null config, or one with no names, counts as valid.
    if (pConfig == null)
      return false;

    string[] pConfigNames = pConfig.m_InvalidBallNames;
    if (pConfigNames == null)
      return false;

    if (pConfigNames.Length == 0)
      return false;

    string pCurShopName = GameMgr.Inst.CurrentPlayingShopItem.Name;
    foreach (string pName in pConfigNames)
    {
      if (pName == pCurShopName)
        return true;
    }

    return false;
  }

  private GraphicConfig GetNewConfig()
  {
    if (m_GraphicConfigs == null)
      return null;

    // The first call picks index 0; later calls wrap, e.g. with 3 configs: 0, 1, 2, 0.
    if (mCurrentConfig == null)
    {
      return m_GraphicConfigs[mCurrentConfigIndex = 0];
    }

    int pNextConfig = mCurrentConfigIndex + 1;

    if (pNextConfig >= m_GraphicConfigs.Length)
    {
      pNextConfig = 0;
    }

    return m_GraphicConfigs[mCurrentConfigIndex = pNextConfig];
  }

  private GraphicConfig mCurrentConfig;
  /// <summary>
  /// -1 until the first theme is picked.
  /// </summary>
  private int mCurrentConfigIndex = -1;

  private static void UpdateMaterial(IVisualModule pObj, Material pNewMaterial)
  {
    // Reading Renderer.material gives the renderer its own instance; it is destroyed after being
    // replaced so replaced instances do not pile up.
    Material pOldMaterial = pObj.Renderer.material;
    pObj.Renderer.material = pNewMaterial;

    Destroy(pOldMaterial);
  }

  private void DoSwitchTheme()
  {
    GraphicConfig pConfig = mCurrentConfig;

    m_Camera.backgroundColor = pConfig.m_CameraColor;


    ModulePool pPool = GameMgr.Inst.ObjectPool;

    Tile[] pNormalTiles = pPool.ActiveNormalTiles;
    Tile[] pNarrowTiles = pPool.ActiveNarrowTiles;
    Obstacle[] pAlternateWalls = pPool.ActiveAlternateWalls;
    Obstacle[] pParallelWalls = pPool.ActiveParallelWalls;

    // Pool arrays may be null and are then skipped.
    if (pNormalTiles != null)
    {
      foreach (Tile pTile in pNormalTiles)
      {
        UpdateMaterial(pTile, pConfig.m_TileMaterial);
      }
    }

    if (pNarrowTiles != null)
    {
      foreach (Tile pTile in pNarrowTiles)
      {
        UpdateMaterial(pTile, pConfig.m_NarrowTileMaterial);
      }
    }

    if (pAlternateWalls != null)
    {
      foreach (Obstacle pWall in pAlternateWalls)
      {
        UpdateMaterial(pWall, pConfig.m_AlternateWallMaterial);
      }
    }

    if (pParallelWalls != null)
    {
      foreach (Obstacle pWall in pParallelWalls)
      {
        UpdateMaterial(pWall, pConfig.m_ParallelWallMaterial);
      }
    }

    // Fog and ambient colors are global, so they change the whole scene.
    RenderSettings.fogColor = pConfig.m_FogColor;
    RenderSettings.ambientEquatorColor = pConfig.m_AmbientEquatorColor;
    RenderSettings.ambientSkyColor = pConfig.m_SkyColor;
  }

  private void Awake()
  {
    _inst = this;
  } 
}
