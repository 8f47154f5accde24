using System.Collections.Generic;

/// <summary>
/// One row of the world table: the enemy kinds to spawn, one entry per enemy, the boss, the
/// multipliers, up to three rush rows and the spawn interval.
/// </summary>
public class _Regen {
  public List<int> arrays = new List<int>();
  public int idx;
  public int boss;
  public float chpup;
  public float atkup;
  public int[] rushno = new int[3];
  public int totalcount;
  public float time;
}
