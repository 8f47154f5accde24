/*
 * Drives a one-pass sweeping strike. Start records every object then tagged Mob; each frame the
 * object moves right and strikes each recorded mob whose x it has reached, once only. Strikes
 * spend an attack budget. When the budget runs out or the right edge is reached, it stops and
 * plays its end animation, whose event starts a two-second fade before the object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

public class GTrain : GObject {
  private float m_killtimer;
  private int m_stopmove;

  /// <summary>
  /// Ids of mobs not yet struck. Mobs tagged after Start never enter this list, so they are never
  /// hit.
  /// </summary>
  private List<int> m_targets;
  // Use this for initialization
  void Start () {
    m_speed = 180;
    m_atk = GameRoom.get_pointtype2(6000, 1.2f, define._alice_skillLv[6], 1.1f, 5);
    m_spriterender = GetComponent<SpriteRenderer>();
    m_anim = GetComponent<SpriteAnimation>();
    m_runs = GameObject.FindWithTag("GameState");
    m_targets = new List<int>();

    GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
    foreach(GameObject item in mobs) {
      GObject mob = item.GetComponent<GObject>();
      m_targets.Add(mob.m_idnr);
    }

  }

  void OnDestroy() {
    m_targets = null;
  }

  /// <summary>
  /// Removes the first matching id and reports whether it was there, so each mob is struck at most
  /// once.
  /// </summary>
  bool find_target(int idnr) {
    for(int i = 0; i < m_targets.Count; i++) {
      if(m_targets[i] == idnr) {
        m_targets.RemoveAt(i);
        return true;
      }
    }
    return false;
  }
  
	// Update is called once per frame
	void Update () {
    GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");

    Vector3 spos = transform.position;
    if(m_stopmove == 0) {
      spos.x += m_speed * Time.smoothDeltaTime;
      
      foreach(GameObject item in mobs) {
        if(item.transform.position.x <= spos.x) {
          GObject mob = item.GetComponent<GObject>();
          if(!find_target(mob.m_idnr)) continue;
          
          // The budget drops by the mob's full current hp even when the damage dealt below is cut.
          // For example, a kind 9 mob with 90 hp costs 90 but takes only 30.
          m_atk -= mob.m_chp;

          int damage = mob.m_chp;
          if(mob.m_kind == 8 || mob.m_kind == 9 || mob.m_kind == 10 || mob.m_kind == 11 || mob.m_kind == 12) {
            damage /= 3;
          }

          item.SendMessage("set_damage", damage, SendMessageOptions.DontRequireReceiver);

          Vector3 pos = item.transform.position;

          GameObject objeffect = (GameObject)Instantiate(Resources.Load("prefabs/blood00"), new Vector3(pos.x, pos.y + 40.0f, pos.z), Quaternion.identity);
          objeffect.transform.localScale = new Vector3(-1, 1, 1);

          if(m_atk < 1) {
            m_stopmove = 1;
            m_anim.StopAll();
            m_anim.Play("Heroskill04_1");
            break;
          }
        }
      }
    }

    if(m_killtimer == 0) {
      // This check runs only before the fade timer starts. It pins the stop position to 100 units
      // left of the scaled landscape width.
      if(spos.x > GPlayer.m_landscapewidth*GPlayer.m_landscape_ratio-100) {
        m_stopmove = 1;
        m_anim.StopAll();
        m_anim.Play("Heroskill04_1");
        spos.x = GPlayer.m_landscapewidth*GPlayer.m_landscape_ratio-100;
      }
    }

    transform.position = spos;

    if(m_killtimer > 0) {
      m_killtimer -= Time.smoothDeltaTime;
      if(m_killtimer <= 0) {
        m_killtimer = 0;
        m_life = -1;
      }
      // Lerp clamps its ratio to 0..1, so alpha stays at 2 for the first of the two seconds and
      // then falls linearly, for example to 1 when 0.5 seconds are left.
      m_spriterender.color.a = Mathf.Lerp(0, 2, m_killtimer);
    }

    if(m_life == -1) {
      // a sign of destroy
      DestroyImmediate(gameObject);
    }
  }

  void EndAnimation(SpriteAnimationEvent evt)
  {
    m_killtimer = 2;
  }
}
