using UnityEngine;
using EasyMotion2D;

/// <summary>
/// A wall defender bought in the room (prefab defencer): an archer (0) or a cannon (1) that stands
/// and shoots the nearest enemy in reach with the attack the room shows for its level.
/// </summary>
public class GDefencer : GObject {
  private float[] m_reach = { 300f, 400f };
  private float[] m_delay = { 1f, 3f };
  private float m_timer_attack;

  void initialize(int type) {
    m_kind = type;
    if(type == 0)
      m_atk = GameRoom.get_pointtype2(4, 1.4f, define._headLv[1], 1.1f, 10);
    else
      m_atk = GameRoom.get_pointtype2(100, 1.4f, define._headLv[2], 1.1f, 3);
  }

  void set_depth(int depth) {
    GetComponent<SpriteRenderer>().depth = depth;
  }

  void Update() {
    if(GameRuns.m_state != GameRuns.GameState.BRun) return;
    m_timer_attack += Time.smoothDeltaTime;
    if(m_timer_attack < m_delay[m_kind]) return;

    GameObject target = null;
    float mindist = m_reach[m_kind];
    foreach(GameObject o in GameObject.FindGameObjectsWithTag("Mob")) {
      float dist = Mathf.Abs(o.transform.position.x - transform.position.x);
      if(dist <= mindist && o.GetComponent<GEnemy>().m_chp > 0) {
        mindist = dist;
        target = o;
      }
    }
    if(target == null) return;

    m_timer_attack = 0;
    target.SendMessage("set_damage", m_atk, SendMessageOptions.DontRequireReceiver);
  }
}
