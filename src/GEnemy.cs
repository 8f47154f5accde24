using UnityEngine;

/// <summary>
/// A unit of either side: enemies (tag Mob) come from the right, army units (tag Army) from the left.
/// </summary>
public class GEnemy : GObject {
  public int m_blowed;
  public int m_blowatk;
  public int m_range;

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
    transform.position = new Vector3(pos.x, pos.y, 0);
  }
}
