using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A unit of either side: enemies (tag Mob) come from the right, army units (tag Army) from the left.
/// Each walks until the nearest opponent ahead is within m_range and hits it every delaytime of its
/// table row; an enemy that reaches the headquarters hits them.
/// </summary>
public class GEnemy : GObject {
  /// <summary>Where the headquarters stand; an enemy within m_range of it hits them.</summary>
  private const float HOME_X = 50f;

  public int m_blowed;
  public int m_blowatk;
  public int m_range;

  private float m_timer_attack;
  private float m_timer_down;
  private bool m_isvictory;

  public void create_enemy(int kind, int idnr, Vector2 pos) {
    reset_unit(kind, idnr, pos);
  }

  public void create_army(int kind, int idnr, Vector2 pos) {
    reset_unit(kind, idnr, pos);
  }

  void reset_unit(int kind, int idnr, Vector2 pos) {
    m_kind = kind;
    m_idnr = idnr;
    m_flag = 0;
    m_life = 1;
    m_timer_attack = 0;
    m_timer_down = 0;
    m_isvictory = false;
    m_runs = GameObject.FindWithTag("GameState");
    transform.position = new Vector3(pos.x, pos.y, 0);
  }

  bool is_mob() {
    return gameObject.tag == "Mob";
  }

  void Update() {
    if(m_chp <= 0 || m_isvictory) return;

    // Enemies walk left, units right; a blow pushes a unit that can be blown back the other way.
    float dir = is_mob() ? -1f : 1f;
    Vector3 pos = transform.position;
    if(m_flag != 0) {
      if(m_blowed > 0) {
        pos.x -= dir * 20f;
        if((m_flag & EF_KNOCKDOWN) != 0) m_timer_down = 1f;
      }
      m_flag = 0;
    }

    if(m_timer_down > 0f) {
      m_timer_down -= Time.smoothDeltaTime;
      transform.position = pos;
      return;
    }

    m_timer_attack += Time.smoothDeltaTime;
    GObject target = find_target(dir);
    bool home = target == null && is_mob() && pos.x - m_range <= HOME_X;
    if(target == null && !home) {
      pos.x += dir * m_speed * Time.smoothDeltaTime;
      // Units stop at the right end, where the enemies come in.
      float maxx = GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - 50f;
      if(dir > 0 && pos.x > maxx) pos.x = maxx;
      transform.position = pos;
      return;
    }
    transform.position = pos;

    _Mob info = is_mob() ? GameRuns.m_mobs[m_kind] : GameRuns.m_arms[m_kind];
    if(m_timer_attack < info.delaytime) return;
    m_timer_attack = 0;

    if(home) {
      m_runs.SendMessage("set_damage_home", m_atk, SendMessageOptions.DontRequireReceiver);
    } else {
      if(m_blowatk > 0) target.addFlag(EF_BLOW);
      target.SendMessage("set_damage", m_atk, SendMessageOptions.DontRequireReceiver);
    }
  }

  /// <summary>
  /// The nearest live opponent ahead within m_range: units for an enemy, and the hero; enemies for
  /// a unit.
  /// </summary>
  GObject find_target(float dir) {
    List<GameObject> objs = new List<GameObject>(GameObject.FindGameObjectsWithTag(is_mob() ? "Army" : "Mob"));
    if(is_mob()) objs.Add(GameObject.Find("Player"));

    GObject target = null;
    float mindist = m_range;
    foreach(GameObject o in objs) {
      if(o == null) continue;
      GObject e = o.GetComponent<GObject>();
      float dist = (o.transform.position.x - transform.position.x) * dir;
      if(e.m_chp > 0 && dist >= 0 && dist <= mindist) {
        mindist = dist;
        target = e;
      }
    }
    return target;
  }

  void set_damage(int p) {
    if(m_chp <= 0) return;
    m_chp -= p;
    if(m_chp > 0) return;

    m_chp = 0;
    if(is_mob()) {
      m_runs.SendMessage("die_actor", this, SendMessageOptions.DontRequireReceiver);
      drop_item();
    }
    // Back to the pool: find_charobj hands out inactive copies again.
    gameObject.active = false;
  }

  /// <summary>
  /// takegold and takefood are the chances, in percent, of leaving a coin or else a bread.
  /// </summary>
  void drop_item() {
    _Mob info = GameRuns.m_mobs[m_kind];
    string path = null;
    if(UnityEngine.Random.Range(0, 100) < info.takegold)
      path = "prefabs/dropitem_coin";
    else if(UnityEngine.Random.Range(0, 100) < info.takefood)
      path = "prefabs/dropitem_bread";
    if(path == null) return;

    GameObject ob = GameRuns.find_charobj(path);
    ob.transform.position = transform.position;
  }

  void set_victory() {
    m_isvictory = true;
  }
}
