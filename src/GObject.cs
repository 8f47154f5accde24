using UnityEngine;
using EasyMotion2D;

/// <summary>
/// Base of the hero, the units of both sides and the train skill: stats, state flags and the parts
/// each of them animates.
/// </summary>
public class GObject : MonoBehaviour {
  /// <summary>Pushed back by a hit.</summary>
  public const int EF_BLOW = 1;
  /// <summary>Pushed back and held down a moment.</summary>
  public const int EF_KNOCKDOWN = 2;

  public int m_idnr;
  public int m_kind;
  public int m_chp;
  public int m_mhp;
  public int m_atk;
  public float m_speed;
  public int m_life;
  public int m_flag;
  public int m_healpoint;
  public float m_damagetimer;

  protected GameObject m_runs;
  protected SpriteAnimation m_anim;
  protected SpriteRenderer m_spriterender;

  public void addFlag(int flag) {
    m_flag |= flag;
  }
}
