/*
 * Pairs a mob prefab with an integer weight, which defaults to 10.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable] public class SummonMob {
  public GameObject mob;
  public int weight;
  public SummonMob () { weight = 10; }
}
