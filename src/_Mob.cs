/// <summary>
/// One row of the enemy (mob00) or army (army00) table.
/// </summary>
public class _Mob {
  public int idx;
  public string name;
  public int movespeed;
  public int range;
  public float delaytime;
  public int atk;
  public int hp;
  public int takegold;
  public int takefood;
  public int blowed;
  public int blowatk;
}
